/*
 * Pause overlay. Showing it fades the global audio volume from 1 to 0 over 0.6 s, shows one of ten
 * localized tips at random and fades the panel in. Hiding ramps the volume back to 1 and fades the
 * panel out before HideFirst deactivates it. ClickHide, also reached from the Android back button,
 * returns to the HUD through GameLogic, but only when no transition is running.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

public class ScreenPause : MonoBehaviour,IScreens
{

	public UILabel txtInfo;
	
	protected bool inTransition = false;
	protected bool outTransition = false;
	
	public bool InTransition(){
		return inTransition;
	}
	public bool OutTransition(){
		return outTransition;
	}
	public bool IsActive(){
		return gameObject.activeInHierarchy;
	}
	
	public void Show(){
		
		gameObject.SetActive(true);
		StartCoroutine(ShowNow());
	}
	protected virtual IEnumerator ShowNow(){
		
		inTransition = true;
		
		iTween.ValueTo(gameObject,iTween.Hash("from", 1f,
		                                      "to", 0f,
		                                      "time", 0.6f,
		                                      
		                                      "onupdate","updateSound"));
		
		if(!PurchaseLogic.Instance.HasUnlocked){
		}
		
		GameAnalytics.NewDesignEvent("View:Pause");
		
		// Random.Range with int bounds excludes the upper bound, so the term is one of pause_0 to
		// pause_9.
		int tIndex = Random.Range(0,10);
		txtInfo.text = I2.Loc.LocalizationManager.GetTermTranslation("pause_"+tIndex);
		
		TweenAlpha.Begin(gameObject,0.5f,1f);

		yield return new WaitForSeconds(0.5f);
		// The back button is hooked up after the fade-in, and HideNow removes it.
		gameObject.GetComponent<AndroidBack>().OnTrigger += OnAndroidBackTrigger;
		inTransition = false;
	}

	/// <summary>
	/// iTween onupdate target; AudioListener.volume scales all game audio.
	/// </summary>
	void updateSound(float val){

		AudioListener.volume = val;
	}

	/// <summary>
	/// The instant path zeroes the panel alpha itself; through HideNow the tween has already done
	/// it.
	/// </summary>
	public void HideFirst(){
		
		if(!outTransition){
			
			gameObject.GetComponent<UIPanel>().alpha = 0f;
		}
		outTransition = false;
		gameObject.SetActive(false);
	}
	public void Hide(){
		
		StartCoroutine(HideNow());
		
	}
	protected virtual IEnumerator HideNow(){
		
		outTransition = true;
		
		GameAnalytics.NewDesignEvent("View:Level");
		gameObject.GetComponent<AndroidBack>().OnTrigger -= OnAndroidBackTrigger;
		
		iTween.ValueTo(gameObject,iTween.Hash("from", 0f,
		                                      "to", 1f,
		                                      "time", 0.6f,
		                                      
		                                      "onupdate","updateSound"));
		
		// The panel fade starts 0.1 s after the volume ramp, so HideFirst runs 0.6 s in, just as
		// the ramp ends.
		yield return new WaitForSeconds(0.1f);
		
		TweenAlpha.Begin(gameObject,0.5f,0f);
		
		yield return new WaitForSeconds(0.5f);
		HideFirst();
		
	}
	
	
	public int ScreenIndex(){
		
		return 0;
	}
	
	private void OnAndroidBackTrigger() {
		ClickHide();
	}

	public void ClickHide(){
		
		if(!inTransition && !outTransition){
			
			GameLogic gl = FindObjectOfType(typeof(GameLogic)) as GameLogic;
			gl.ShowHUD();
		}
	}
}
