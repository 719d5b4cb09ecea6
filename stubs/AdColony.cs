// Stand-in for the AdColony video ad plug-in: configured zones report an ad available and a shown
// video reports that it finished, each on a later frame. A test may make the zones unavailable
// (MakeZoneUnavailableForTest), to reach the game's house ad.
using UnityEngine;

public static class AdColony
{
	public delegate void AdColonyAdAvailabilityChangeDelegate(bool available, string zoneId);
	public delegate void VideoFinishedDelegate(bool adShown);

	public static event AdColonyAdAvailabilityChangeDelegate OnAdAvailabilityChange;
	public static event VideoFinishedDelegate OnVideoFinished;

	static string[] configuredZones = new string[0];
	static bool zonesAvailable = true;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		configuredZones = zoneIds;
		reportAvailability();
	}

	public static bool ShowVideoAd(string zoneId)
	{
		if (!zonesAvailable || System.Array.IndexOf(configuredZones, zoneId) < 0)
		{
			Debug.Log("AdColony: no video ad available in zone " + zoneId);
			return false;
		}
		Debug.Log("AdColony: video ad shown (zone " + zoneId + ")");
		Engine.Later(() =>
		{
			if (OnVideoFinished != null)
				OnVideoFinished(true);
		});
		return true;
	}

	/// <summary>
	/// Test-only hook (not the plug-in's API): the configured zones, and zones configured later,
	/// report that no ad is available.
	/// </summary>
	public static void MakeZoneUnavailableForTest()
	{
		zonesAvailable = false;
		reportAvailability();
	}

	static void reportAvailability()
	{
		string[] zones = configuredZones;
		bool available = zonesAvailable;
		Engine.Later(() =>
		{
			foreach (string zone in zones)
			{
				if (OnAdAvailabilityChange != null)
					OnAdAvailabilityChange(available, zone);
			}
		});
	}

	internal static void Reset()
	{
		OnAdAvailabilityChange = null;
		OnVideoFinished = null;
		configuredZones = new string[0];
		zonesAvailable = true;
	}
}
