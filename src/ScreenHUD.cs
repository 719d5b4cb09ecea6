/*
 * Shows the in-game hit counter and pause button. Show activates the object and fades both widgets
 * in through ShowNow, which also subscribes to the Android back event. HideNow unsubscribes, fades
 * both widgets out and calls HideFirst to deactivate. ClickPause opens the pause screen through
 * GameLogic; it is reached from the pause button, the back button or the app being paused. It is
 * ignored during either transition or while clickBlock is set.
 */
using UnityEngine;
using System.Collections;

public class ScreenHUD : MonoBehaviour,IScreens
{
	public UILabel txtScore;
	
	public UIWidget btnPause;

	protected bool inTransition = false;
	protected bool outTransition = false;
	
	private GameLogic logic;
	/// <summary>
	/// Set from outside through BlockClick and cleared when ShowNow finishes.
	/// </summary>
	private bool clickBlock = false;
	
	public bool InTransition(){
		return inTransition;
	}
	public bool OutTransition(){
		return outTransition;
	}
	public bool IsActive(){
		return gameObject.activeInHierarchy;
	}
	
	void Awake() {
		
		logic = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		
	}

	public void Show(){
		
		outTransition = false;
		
		StopCoroutine(HideNow());
		
		NGUITools.SetActive(gameObject,true);
		StartCoroutine(ShowNow());
	}
	protected virtual IEnumerator ShowNow(){

		inTransition = true;
		
		// The counter text is filled before the 0.5 s wait and the fade-in.
		UpdateHits();
		yield return new WaitForSeconds(0.5f);

		
		btnPause.GetComponent<UIWidget>().FadeIn(0.5f,0f);
		txtScore.GetComponent<UIWidget>().FadeIn(0.5f,0f);
		
		yield return new WaitForSeconds(0.5f);
		
		ButtonHelper.FixColors(btnPause.gameObject);
		// Subscribed only after the fade, so a back press during the intro does not pause the
		// game; HideNow removes this handler.
		gameObject.GetComponent<AndroidBack>().OnTrigger += OnAndroidBackTrigger;

		clickBlock = false;
		inTransition = false;

	}
	public void HideFirst(){

		// Returns while the intro is still running, leaving the screen active.
		if(inTransition){return;}
		
		if(!outTransition){
			
			btnPause.GetComponent<UIWidget>().FadeOut(0f,0f);
			txtScore.GetComponent<UIWidget>().FadeOut(0f,0f);
		}
		
		outTransition = false;
		gameObject.SetActive(false);

	}
	public void Hide(){
		
		// Skipped when the object is already inactive, since a coroutine cannot start on an
		// inactive object.
		if(!gameObject.activeSelf){return;}

		StartCoroutine(HideNow());
		
	}
	protected virtual IEnumerator HideNow(){
		
		outTransition = true;
		
		gameObject.GetComponent<AndroidBack>().OnTrigger -= OnAndroidBackTrigger;
		
		// One frame passes before the fades start.
		yield return null;
		
		btnPause.GetComponent<UIWidget>().FadeOut(0.5f,0f);
		txtScore.GetComponent<UIWidget>().FadeOut(0.5f,0f);
		
		yield return new WaitForSeconds(0.5f);
		
		HideFirst();
		
	}
	
	public int ScreenIndex(){
		return 0;
	}

	public void UpdateHits(){

		// Pads to two digits: 7 hits show as 07, and 12 show as 12.
		string strVal = ""+logic.rocketHits;

		if(logic.rocketHits < 10){
			strVal = "0"+strVal;
		}

		txtScore.text = strVal;
	}

	/// <summary>
	/// If the app is sent to the background while the HUD is showing, the game pauses through
	/// ClickPause, subject to the same guards.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		Debug.Log("Pause in screen hud "+pauseStatus+", active. "+gameObject.activeInHierarchy);
		
		if(pauseStatus && gameObject.activeInHierarchy){
			ClickPause();
		}
		
	}
	public void BlockClick(bool block){
		clickBlock = block;
	}
	private void OnAndroidBackTrigger() {
		ClickPause();
	}
	public void ClickPause(){
		
		if(inTransition){return;}
		if(outTransition){return;}
		if(clickBlock){return;}
		
		GameLogic gl = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		gl.ShowPause();
	}
}
