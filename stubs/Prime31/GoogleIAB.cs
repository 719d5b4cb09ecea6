// Stand-in for Prime31's GoogleIAB (Google Play billing). It takes no payment: the inventory holds
// no purchase and every purchase fails, unless a test itself marked the product bought
// (MarkBoughtForTest). Answers come through GoogleIABManager on a later frame.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		static readonly HashSet<string> boughtForTest = new HashSet<string>();

		public static void init(string publicKey)
		{
			Engine.Later(GoogleIABManager.raiseBillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			var purchases = new List<GooglePurchase>();
			var skuInfos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				skuInfos.Add(new GoogleSkuInfo(sku));
				if (boughtForTest.Contains(sku))
					purchases.Add(new GooglePurchase(sku));
			}
			Engine.Later(() => GoogleIABManager.raiseQueryInventorySucceeded(purchases, skuInfos));
		}

		public static void purchaseProduct(string sku)
		{
			if (boughtForTest.Contains(sku))
			{
				var purchase = new GooglePurchase(sku);
				Engine.Later(() => GoogleIABManager.raisePurchaseSucceeded(purchase));
			}
			else
			{
				// 6 is Google Play's general billing error code.
				Engine.Later(() => GoogleIABManager.raisePurchaseFailed("Purchase of " + sku + " failed: no payment was made", 6));
			}
		}

		/// <summary>
		/// Test-only hook (not the plug-in's API): marks the product as bought. Only tests call it.
		/// </summary>
		public static void MarkBoughtForTest(string sku)
		{
			boughtForTest.Add(sku);
		}

		internal static void Reset()
		{
			boughtForTest.Clear();
		}
	}
}
