/*
 * Drives the end-of-game completion screen. Show activates the object and runs ShowNow, which
 * picks the text and buttons by the saved MASTERMODE flag, records a top score of 99, counts the
 * score label up from 0 to 99 and fades the widgets in. Hide runs HideNow, which fades the widgets
 * out and then calls HideFirst to deactivate the object. inTransition, outTransition and
 * clickBlock are shared between these coroutines and the button handlers. The handlers play a
 * click, then restart the game through GameLogic, open a review prompt or open an email composer.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

public class ScreenComplete : MonoBehaviour,IScreens
{

	public UILabel txtScore;
	public UILabel txtInfo;
	public UIWidget bgScore;
	public UIWidget btnClose;
	public UIWidget btnRestart;
	public UIWidget btnEmail;
	public UIWidget btnMaster;
	public UIWidget btnRate;
	public UIGrid grid;

	/// <summary>
	/// Set for the whole run of ShowNow and exposed through InTransition.
	/// </summary>
	protected bool inTransition = false;
	protected bool outTransition = false;
	/// <summary>
	/// Read only by ResetGame. It is set at the start of ShowNow and HideNow and cleared at the end
	/// of ShowNow. It stays set after a reset, so a second tap does nothing.
	/// </summary>
	protected bool clickBlock = false;

	/// <summary>
	/// Returned by ScreenIndex; Show resets it to 0 and nothing here changes it afterwards.
	/// </summary>
	protected int _screenIndex = 0;

	protected GameLogic logic;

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

		// The object must be active before StartCoroutine, since Unity cannot start a coroutine on
		// an inactive GameObject.
		gameObject.SetActive(true);
		_screenIndex = 0;

		StartCoroutine(ShowNow());
	}
	protected virtual IEnumerator ShowNow(){

		inTransition = true;
		clickBlock = true;
		
		GameAnalytics.NewDesignEvent("View:Complete");
		
		// The mode is read before the end of ShowNow overwrites it, so the first completion sets
		// SCORE_TOP and later ones set SCORE_TOP_MASTER.
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0){
			
			PlayerPrefs.SetInt("SCORE_TOP",99);
			
			txtInfo.text = I2.Loc.LocalizationManager.GetTermTranslation("score_complete");
			
			// On a first completion the email and close buttons are hidden and master mode is
			// offered. In master mode the email and close buttons show and the master button is
			// hidden.
			btnEmail.gameObject.SetActive(false);
			btnMaster.gameObject.SetActive(true);
			btnRate.gameObject.SetActive(true);
			btnClose.gameObject.SetActive(false);
			
		}else{
			
			PlayerPrefs.SetInt("SCORE_TOP_MASTER",99);
			
			
			txtInfo.text = I2.Loc.LocalizationManager.GetTermTranslation("score_complete_master");
			
			btnEmail.gameObject.SetActive(true);
			btnMaster.gameObject.SetActive(false);
			btnRate.gameObject.SetActive(true);
			btnClose.gameObject.SetActive(true);
		}
		
		// Lays the grid out again after the SetActive calls, so its layout matches the buttons
		// just shown or hidden.
		grid.Reposition();
		
		// Nothing fades in during the first two seconds.
		yield return new WaitForSeconds(2f);
		
		
		
		// After a 0.3 s delay, iTween calls updateNumbers1 each frame with a value rising from 0
		// to 99 over one second, so txtScore counts up to the 99 stored above.
		iTween.ValueTo(gameObject,iTween.Hash("from", 0f,
                                              "to", 99f,
		                                      "time", 1f,
		                                      "delay", 0.3f,
		                                      "onupdate","updateNumbers1"));
		
		txtScore.FadeIn(0.5f,0f);
		txtInfo.FadeIn(0.5f,0f);
		bgScore.FadeIn(0.5f,0f);
		
		// Buttons fade in only if active, so those turned off above stay hidden; the buttons start
		// 0.3 s after the labels.
		if(btnRestart.gameObject.activeInHierarchy){btnRestart.FadeIn(0.5f,0f);}
		if(btnEmail.gameObject.activeInHierarchy){btnEmail.FadeIn(0.5f,0.3f);}
		if(btnMaster.gameObject.activeInHierarchy){btnMaster.FadeIn(0.5f,0.3f);}
		if(btnRate.gameObject.activeInHierarchy){btnRate.FadeIn(0.5f,0.3f);}

		// This is written only after the mode check above, so every later Show, and the home
		// screen, see master mode. The saved current score is cleared for the next run.
		PlayerPrefs.SetInt("MASTERMODE",1);
		PlayerPrefs.SetInt("SCORE_CURRENT",0);
		
		GameLogic gl = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		// Sets the default rocket speed for the coming run from MasterIndexUtil.
		gl.rocketMoveSpeedDefault = MasterIndexUtil.GameSpeed();
		
		AchievementLogic.Instance.reportAchievement(0, "master_0");

		// Taps stay blocked for a further 0.5 s while the button fades run.
		yield return new WaitForSeconds(0.5f);
		
		
		
		clickBlock = false;
		inTransition = false;
	}

	/// <summary>
	/// iTween finds this onupdate target by name. The cast truncates, so 98.7 shows as 98.
	/// </summary>
	void updateNumbers1(float val){

		int inVal =(int) val;

		txtScore.text = ""+inVal;
	}
	
	/// <summary>
	/// Instant hide. When it is called directly rather than from HideNow, it sets every widget to
	/// alpha 0 at once, so the next Show fades them in from transparent. In both cases it clears
	/// outTransition and deactivates the screen.
	/// </summary>
	public void HideFirst(){

		if(!outTransition){
			
			btnRate.FadeOut(0f,0f);
			txtScore.FadeOut(0f,0f);
			txtInfo.FadeOut(0f,0f);
			bgScore.FadeOut(0f,0f);
			
			if(btnRestart.gameObject.activeInHierarchy){btnRestart.FadeOut(0f,0f);}
			if(btnEmail.gameObject.activeInHierarchy){btnEmail.FadeOut(0f,0f);}
			if(btnMaster.gameObject.activeInHierarchy){btnMaster.FadeOut(0f,0f);}
			if(btnRate.gameObject.activeInHierarchy){btnRate.FadeOut(0f,0f);}
			
		}
		
		outTransition = false;
		gameObject.SetActive(false);
		
	}
	public void Hide(){
		
		StartCoroutine(HideNow());
		
	}
	protected virtual IEnumerator HideNow(){
		
		outTransition = true;
		clickBlock = true;
		
		float spd = 0.4f;
		
		txtScore.FadeOut(spd,0f);
		txtInfo.FadeOut(spd,0f);
		bgScore.FadeOut(spd,0f);
		
		if(btnRestart.gameObject.activeInHierarchy){btnRestart.FadeOut(spd,0f);}
		if(btnEmail.gameObject.activeInHierarchy){btnEmail.FadeOut(spd,0f);}
		if(btnMaster.gameObject.activeInHierarchy){btnMaster.FadeOut(spd,0f);}
		if(btnRate.gameObject.activeInHierarchy){btnRate.FadeOut(spd,0f);}
			
		// Waits 0.1 s past the 0.4 s fade. Because outTransition is set, HideFirst then skips its
		// instant fades and only deactivates the object.
		yield return new WaitForSeconds(spd+0.1f);
		
		HideFirst();
		
	}
	public int ScreenIndex(){
		return _screenIndex;
	}

	/// <summary>
	/// Restart handler. clickBlock is left set afterwards, so repeated taps are ignored until
	/// ShowNow runs again.
	/// </summary>
	public void ResetGame(){

		if(clickBlock){return;}
		clickBlock = true;
		
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click,SoundEffectChannels.Game, 0.2f);

		// PlayerPrefs.DeleteAll wipes every saved key, so the unlock state is read first and
		// written back afterwards. MASTERMODE is then set back to 1 so the wiped save still counts
		// as master mode.
		bool unlocked = PurchaseLogic.Instance.HasUnlocked;
		
		PlayerPrefs.DeleteAll();

		PurchaseLogic.Instance.HasUnlocked = unlocked;
		PlayerPrefs.SetInt("MASTERMODE",1);
		
		GameLogic gl = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		// Passes false here, whereas Mastermode passes true.
		gl.ResetGame(false);
	}

	public void FacebookShare(){
		
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click,SoundEffectChannels.Game, 0.2f);
		
	}

	public void RateApp(){
		
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click,SoundEffectChannels.Game, 0.2f);
		
		string reviewTitle = I2.Loc.LocalizationManager.GetTermTranslation("review_title");
		string reviewBody = I2.Loc.LocalizationManager.GetTermTranslation("review_body");
		
		Prime31.EtceteraAndroid.askForReviewNow(reviewTitle, reviewBody, false);
	}
	
	public void Email(){
		
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click,SoundEffectChannels.Game, 0.2f);
		
		// Recipient, subject and body all come from localization terms, so each can differ by
		// language.
		string toEmail = I2.Loc.LocalizationManager.GetTermTranslation("email_complete_to");
		string subjectEmail = I2.Loc.LocalizationManager.GetTermTranslation("email_complete_subject");
		string messageEmail = I2.Loc.LocalizationManager.GetTermTranslation("email_complete_message");
		
		
		Prime31.EtceteraAndroid.showEmailComposer(toEmail, subjectEmail, messageEmail, false);
	}

	/// <summary>
	/// Starts master mode from its first section: it sets the flag, sets the master index to 0 and
	/// restarts with ResetGame(true).
	/// </summary>
	public void Mastermode(){
		
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click,SoundEffectChannels.Game, 0.2f);
		
		PlayerPrefs.SetInt("MASTERMODE",1);
		MasterIndexUtil.SetIndex(0);
		
		GameLogic gl = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		gl.ResetGame(true);
	}

}
