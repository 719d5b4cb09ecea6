/*
 * Wraps AdColony video ads. Initialize registers the handlers once and configures a zone, the
 * availability callback records whether an ad can play, and ShowBanner either plays it muted or
 * fires onAdComplete with false at once. The finish handler restores volume and portrait
 * orientation, then fires true.
 */
using Prime31;
using System;
using UnityEngine;


public class AdLogic : ScriptableObject
{
	private bool _isInitialized;
	private bool _onlineAdLoaded;
	
	private string zoneId;

	public static event Action<bool> onAdComplete;

	private static AdLogic _instance = null;

	public static AdLogic Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = CreateInstance(typeof(AdLogic)) as AdLogic; 
			}
			
			return _instance;
		}
	}

	public void Initialize(){
		// Repeat calls return here, so the AdColony handlers are never subscribed twice.
		if(_isInitialized){return;}
		_isInitialized = true;


		//define event handlers
		AdColony.OnAdAvailabilityChange += OnAdAvailible;
		AdColony.OnVideoFinished += OnAdComplete;

		//configure adcolony on android
		AdColony.Configure("version:1.0,store:google", "YOUR_ADCOLONY_APP_ID", new string[] { "YOUR_ADCOLONY_ZONE_ID"});
		zoneId = "YOUR_ADCOLONY_ZONE_ID";

	}

	private void OnAdAvailible(bool availible, string zone)
	{
		Debug.Log("ad is available " + availible);
		_onlineAdLoaded = availible;
	}

	private void OnAdComplete(bool adShown)
	{
		Debug.Log("ad is shown: " + adShown);

		//re enable sound
		AudioListener.volume = 1;

		//rotate for portrait screen mode
		Screen.orientation = ScreenOrientation.Portrait;

		// True is sent whatever adShown says.
		onAdComplete.fire(true);
	}

	private void clearEvents()
	{

	}

	public void LoadBanner(){

	}

	public void ShowBanner(){
		Debug.Log("show ad");

		if(_onlineAdLoaded){
			AudioListener.volume = 0;
			AdColony.ShowVideoAd(zoneId);
		}else{
			onAdComplete.fire(false);
		}
	}
}
