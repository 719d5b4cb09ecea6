// Stand-in for Prime31's GoogleIABManager: the events through which Google Play billing answers.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		// The stand-in never raises these two failures (billing is always there, the inventory
		// always answers); the game still subscribes to them.
#pragma warning disable 0414
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore 0414
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		internal static void raiseBillingSupported()
		{
			if (billingSupportedEvent != null)
				billingSupportedEvent();
		}

		internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null)
				queryInventorySucceededEvent(purchases, skus);
		}

		internal static void raisePurchaseSucceeded(GooglePurchase purchase)
		{
			if (purchaseSucceededEvent != null)
				purchaseSucceededEvent(purchase);
		}

		internal static void raisePurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent(error, response);
		}

		internal static void Reset()
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
		}
	}
}
