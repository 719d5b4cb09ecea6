// Stand-in for the GameAnalytics SDK: every event is printed (kind, name, values).
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Source,
		Sink
	}

	public enum GAErrorSeverity
	{
		Warning,
		Critical
	}

	public enum GAGender
	{
		Male,
		Female
	}

	public static class GameAnalytics
	{
		/// <summary>
		/// Nothing is queued or sent to the GameAnalytics servers in this stub, as the SDK would
		/// do; events only reach the log.
		/// </summary>
		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("GameAnalytics design: " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("GameAnalytics design: " + eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("GameAnalytics business: " + itemType + ":" + itemId + " " + amount + " " + currency + " (cart " + cartType + ")");
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("GameAnalytics resource: " + flowType + " " + itemType + ":" + itemId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			Debug.Log("GameAnalytics error: " + severity + " " + message);
		}

		public static void SetFacebookId(string facebookId)
		{
			Debug.Log("GameAnalytics user: facebook id " + facebookId);
		}

		public static void SetGender(GAGender gender)
		{
			Debug.Log("GameAnalytics user: gender " + gender);
		}
	}
}
