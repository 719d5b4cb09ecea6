/*
 * Shows a short ad-end screen that fades in, waits, then marks itself finished. Show activates the
 * object and runs ShowNow, which fades alpha to 1 over 0.5 s, lifts the click block and starts a 2
 * s timer that calls CloseScreen, after which ScreenIndex reads 1. Hide fades out over 0.5 s
 * before HideFirst deactivates it.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

public class ScreenADEnd : MonoBehaviour , IScreens {
	protected int _screenIndex = 0;
	
	protected bool inTransition = false;
	protected bool outTransition = false;
	protected bool clickBlock = true;
	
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
		_screenIndex = 0;		
		
		Debug.Log("show ad end");
		
		gameObject.SetActive(true);
		StartCoroutine(ShowNow());
	}
		

	virtual protected IEnumerator ShowNow () 
	{
		inTransition = true;
		clickBlock = true;
		
		GameAnalytics.NewDesignEvent(  "View:Ad:Saved");
		
		
		TweenAlpha.Begin(this.gameObject, 0.5f, 1);
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine( delayFinished() );
			
		inTransition = false;
		clickBlock = false;
	}

		

	private IEnumerator delayFinished()
	{
		yield return new WaitForSeconds(2.0f);
		// Runs after ShowNow has cleared clickBlock, so the guard in CloseScreen lets it through.
		CloseScreen();
	}	
	
	

	
	public void HideFirst()
	{
		if ( !outTransition )
		{
			// A zero-length tween snaps alpha to 0 when HideFirst is called directly rather than
			// through HideNow.
			TweenAlpha.Begin(this.gameObject, 0.0f, 0);
		}
		
		outTransition =  true;
		gameObject.SetActive(false);	
	}
	
	public void Hide ()
	{
		StopCoroutine("delayFinished");
		StartCoroutine(HideNow());
	}


	virtual protected IEnumerator HideNow () 
	{
		clickBlock = true;
		outTransition = true;		
		TweenAlpha.Begin(this.gameObject, 0.5f, 0);
		yield return new WaitForSeconds(0.5f);
		HideFirst();
	}

	public int ScreenIndex ()
	{
		return _screenIndex;
	}

	public void CloseScreen()
	{
		if ( clickBlock )
		{
			return;
		}
		
		Debug.Log("CLICK " + inTransition);
		
		if ( !inTransition )
		{
			_screenIndex = 1;
		}
	}
}
