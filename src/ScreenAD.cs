using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

public class ScreenAD : MonoBehaviour, IScreens  {
	public UIWidget btnClose;
	public UIWidget adOffline;
	public UIWidget txtLoading;
	public UILabel txtCounter;
	public UIGrid grid;
	public GameObject adFirstLetter;
	public GameObject adPebble;
	
	protected bool inTransition = false;
	protected bool outTransition = false;
	protected int displayIndex = 0;
	protected bool clickBlock = true;
	private bool isOfflineAd = false;
	
	private int countdownSec = 10;
	private AnimationTimer offlineTimer = null;
	
	public bool InTransition()
	{
		return inTransition;
	}
	
	public bool OutTransition()
	{
		return outTransition;
	}

	public bool IsActive () 
	{
		return gameObject.activeInHierarchy;
	}
	
	public void Show () 
	{
		gameObject.SetActive(true);
		displayIndex = 0;		
		StartCoroutine(ShowNow());
	}


	virtual protected IEnumerator ShowNow () 
	{
		inTransition = true;
		clickBlock = true;

		GameAnalytics.NewDesignEvent(  "View:Ad");
		
		Debug.Log("View ad screen");
		
 		AdLogic.onAdComplete += AdLogicComplete;

		AdLogic.Instance.ShowBanner();

		yield return null;
		
		inTransition = false;	
	}

	void AdLogicComplete( bool showedAdOnline )
	{
        isOfflineAd = false;
        AdLogic.onAdComplete -= AdLogicComplete;
        Debug.Log("ad complete, show online: " + showedAdOnline);
        if (showedAdOnline)
		{
			StartCoroutine(delayExit(0.2f));
			StartCoroutine(delayExitiOS(0.2f));
		}
		else 
		{
            if (GameSettings.adShowOffline)
            {
			    StartCoroutine(ShowOfflineAd());
            }
            else
            {
		        StartCoroutine( delayExitiOS(0.2f) );
            }
        }
     
	}

	
	IEnumerator delayExit( float delay)
	{
		yield return new WaitForSeconds(delay);
		GameAnalytics.NewResourceEvent( GAResourceFlowType.Source, "USD", 1, "ad", "online");
		GameAnalytics.NewBusinessEvent("USD", 1, "ad", "online", "ad");
	}	

	// iOS only
	IEnumerator delayExitiOS( float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Hack
#if !UNITY_EDITOR
		// Unity has a hack that removes the original portrait view
		// after it has been showned once (it is re-introducing the original portrait, we only want landscape)
		// we have to force it back to portrait and wait a bit before we can trust a view controller to take the requested orientation which would be the two landscape.
		// If we have not done this, the first time a view is requested, it will be upside down landscape compared to the game.
		Screen.orientation = ScreenOrientation.Portrait;
#endif
		
		GameAnalytics.NewResourceEvent( GAResourceFlowType.Source, "USD", 1, "ad", "online");
		AdEventComplete();	
	}	
	
	void OnApplicationPause(bool isPaused)
	{
	}
	
	void AdEventComplete()
	{
		if ( isOfflineAd )
		{		
			adOffline.FadeOut(0.3f);
		}
		txtLoading.FadeOut(0.3f);
		StartCoroutine( DelayComplete());
	}
		
	private IEnumerator DelayComplete()
	{
		yield return null;
		displayIndex = 1;
	}
	

	private IEnumerator ShowOfflineAd()
	{
		isOfflineAd = true;
		AdLogic.Instance.LoadBanner();
		adOffline.gameObject.SetActive(true);
        adFirstLetter.SetActive(false);
        grid.Reposition();
		
		adOffline.FadeIn(0.5f);
		btnClose.FadeOut(0);
		txtCounter.FadeIn(0);
		txtCounter.text = "" + (countdownSec+1);
    
		offlineTimer = new AnimationTimer( countdownSec - 1, 0.0f );
		
		yield return null;
	}

	public void Update()
	{
		if ( offlineTimer != null )
		{		
			offlineTimer.Update();
			
			int sec = (int) Mathf.Ceil(offlineTimer.time);
			sec = countdownSec - sec;
			txtCounter.text = "" + sec;
			
			if (  offlineTimer.isComplete )
			{
				offlineTimer = null;
				clickBlock = false;
				txtCounter.FadeOut(0.3f);
				StartCoroutine(DelayShowClose());
			}
		}
		
	}
	
	private IEnumerator DelayShowClose()
	{		
		btnClose.FadeIn(0.3f,0.3f);
		yield return new WaitForSeconds(0.3f);		
		ButtonHelper.FixColors(btnClose.gameObject);
	}
	

	public void HideFirst()
	{
		
		if ( !outTransition )
		{
			txtLoading.FadeOut(0);
			txtCounter.FadeOut(0);
			btnClose.FadeOut(0);
            adOffline.FadeOut(0);
            adOffline.gameObject.SetActive(false);
		}
		
		outTransition =  true;
		gameObject.SetActive(false);
		displayIndex = 0;
	}
	
	public void Hide ()
	{
		if ( gameObject.activeInHierarchy )
		{
			StartCoroutine(HideNow());
		}
	}


	virtual protected IEnumerator HideNow () 
	{
		clickBlock = true;
		outTransition =  true;
		txtLoading.FadeOut(0.5f);		
		yield return new WaitForSeconds(0.5f);
		AdLogic.Instance.LoadBanner();
		HideFirst();	
	}

	public int ScreenIndex ()
	{
		return displayIndex;
	}


	public void CloseAds ()
	{
		if ( clickBlock )
		{
			return;
		}
		if ( !inTransition )
		{
		
			StartCoroutine( delayExitiOS(0) );
		}
	}
	

	public void ClickAdPebble( )
	{	
		GameAnalytics.NewBusinessEvent("USD", 1, "ad", "pebble", "ad");
		GameAnalytics.NewResourceEvent( GAResourceFlowType.Source, "USD", 1, "ad", "pebble");
		
		string link = "market://details?id=se.midavik.pebbleuniversefree";
		
		Debug.Log("Surf to ad link " + link );  
		Application.OpenURL( link );             
	}
	
	public void ClickAdFirst( )
	{	
		GameAnalytics.NewBusinessEvent("USD", 1, "ad", "firstletter", "ad");
		GameAnalytics.NewResourceEvent( GAResourceFlowType.Source, "USD", 1, "ad", "firstletter");
		
		string link = "https://geo.itunes.apple.com/se/app/firstletter/id976925633?mt=8";
		
		Debug.Log("Surf to ad link " + link );  
		Application.OpenURL( link );   
	}
}
