/*
 * Shows the master mode progress screen. masterRockets is read in pairs: each pair up to the
 * current master index fades in fully, while later pairs fade only to 0.4, staggered by 0.1 s per
 * pair. Show records the MASTERMODE value when the screen opens and ClickSwapMode flips it.
 * HideNow compares the two values and resets the game through GameLogic if they differ. The screen
 * closes through ClickClose or the Android back button.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

public class ScreenMaster : MonoBehaviour,IScreens
{

	protected bool inTransition = false;
	protected bool outTransition = false;
	protected bool clickBlock = false;
	
	protected int displayIndex = 0;
	/// <summary>
	/// MASTERMODE value at the moment the screen opened, compared again in HideNow.
	/// </summary>
	protected int startGameMode = 0;

	public UIWidget[] masterRockets;
	
	public int ScreenIndex(){
		return displayIndex;
	}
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
		displayIndex = 0;
		
		startGameMode = PlayerPrefs.GetInt("MASTERMODE",0);
		
		UpdateMode(startGameMode);
		
		StartCoroutine(ShowNow());
	}
	protected virtual IEnumerator ShowNow(){
		
		inTransition = true;
		clickBlock = true;

		GameAnalytics.NewDesignEvent("View:Mastermode");
		
		int index = 0;
		int section = MasterIndexUtil.GetIndex();
		
		// Rockets are taken two at a time, and with an odd length the last one is left untouched.
		// With a master index of 2, pairs 0 to 2 reach full alpha and pair 3 stops at 0.4,
		// starting 0.3 s in.
		for(int i =0; i < masterRockets.Length/2; i++){
			
			
			int ii = i*2;
			UIWidget r1 = masterRockets[ii];
			UIWidget r2 = masterRockets[ii+1];
			
			r1.gameObject.SetActive(true);
			r2.gameObject.SetActive(true);
			
			// Alpha is zeroed first so every pair fades in from transparent.
			r1.alpha = 0f;
			r2.alpha = 0f;
			
			if(index <= section){
				r1.FadeIn(0.4f,0.1f*index);
				r2.FadeIn(0.4f,0.1f*index);
			}else{
				
				r1.FadeTo(0.4f,0.4f,0.1f*index);
				r2.FadeTo(0.4f,0.4f,0.1f*index);
			}
			
			index+=1;
		}
		
		// The whole panel fades in over 0.5 s; the back handler is added and inTransition cleared
		// one frame later.
		TweenAlpha.Begin(gameObject,0.5f,1f);
		
		yield return null;
		
		gameObject.GetComponent<AndroidBack>().OnTrigger += OnAndroidBackTrigger;
		
		inTransition = false;
	}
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
		
		clickBlock = true;
		outTransition = true;

		gameObject.GetComponent<AndroidBack>().OnTrigger -= OnAndroidBackTrigger;
		
		// The reset happens only if the mode changed while the screen was open; swapping twice
		// restores the value and skips it.
		if(startGameMode != PlayerPrefs.GetInt("MASTERMODE",0)){
			
			GameLogic gl = FindObjectOfType(typeof(GameLogic)) as GameLogic;
			gl.ResetGame(false);

		}
		
		TweenAlpha.Begin(gameObject,0.5f,0f);
		
		yield return new WaitForSeconds(0.5f);
		HideFirst();
		
	}
	
	private void OnAndroidBackTrigger() {
		ClickClose();
	}

	public void ClickClose(){
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click,SoundEffectChannels.Game, 0.2f);
		Hide();
	}
	/// <summary>
	/// Flips MASTERMODE between 0 and 1; any non-zero value becomes 0.
	/// </summary>
	public void ClickSwapMode(){
		int mode = PlayerPrefs.GetInt("MASTERMODE",0);
		
		if(mode == 0){
			mode = 1;
		}else{
			mode = 0;
		}

		PlayerPrefs.SetInt("MASTERMODE",mode);

		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click,SoundEffectChannels.Game, 0.2f);

		UpdateMode(mode);
	}

	private void UpdateMode(int setMode){
	}
}
