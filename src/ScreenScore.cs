/*
 * Runs the score screen that follows a game. Show starts the ShowNow coroutine, which compares
 * logic.rocketHits with the stored best for normal or master mode and records a new best. It then
 * staggers fades and count-up tweens, and picks a leaderboard flow: SaveScore, then PostScore,
 * then ScoreSaved, then LoadScore, then DrawScoreList. Buttons only set _screenIndex, which
 * callers poll through ScreenIndex, while clickBlock and inTransition gate input during tweens.
 * Hide runs HideNow, which unsubscribes the handlers ShowNow added, fades widgets out and ends in
 * HideFirst, which deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class ScreenScore : MonoBehaviour, IScreens
{
	public UILabel txtScore;
	public UILabel txtScoreTop;
	public UILabel txtInfo;
	public UILabel txtInfoNewBest;
	public UIWidget bgScore;
	public UIWidget bgScoreNewBest;
	public UIWidget btnTryAgain;
	public UIWidget btnContinue;
	public UIWidget btnUnlock;
	public UIWidget btnMenu;
	public UILabel labelPlayAgain1;

	public UIWidget btnMenuOverlay;
	public ScreenSideMenu bgMenu;

	public UIGrid gridMainButtons;

	/// <summary>
	/// Alpha used for a disabled continue or unlock button and for master rockets above the current
	/// section.
	/// </summary>
	private float inactiveAlpha = 0.25f;

	public UIWidget[] masterRockets;

	public UIWidget bgFacebookTitle;
	public UILabel bgFacebookTitleLabel;
	public UIWidget bgFacebookLeaderboard;
	public UIWidget btnFacebook;
	public UILabel txtFacebookLoading;

	/// <summary>
	/// Each row needs children named "name", "score" and "icon master". DrawScoreList fills at most
	/// the first three rows.
	/// </summary>
	public UIWidget[] scoreList;

	protected bool inTransition;
	protected bool outTransition;
	protected bool clickBlock;
	/// <summary>
	/// Set true at show time when no new best was reached, so the flow only loads the leaderboard.
	/// Otherwise it stays false until ScoreSaved reports success.
	/// </summary>
	protected bool hasSavedScore;
	protected bool hasBeatScore;
	protected bool isButtonContinueEnabled;

	/// <summary>
	/// 0 while showing. PlayRestart sets 1, PlayContinueComplete sets 2, and PlayContinue sets 4
	/// when ads are not unlocked.
	/// </summary>
	protected int _screenIndex;

	protected GameLogic logic;
	/// <summary>
	/// Local x the whole screen slides to when the side menu opens. It is zero or negative and is
	/// computed once in Start.
	/// </summary>
	private int sideMenuMovePosition;

	/// <summary>
	/// Last integer written by updateNumbers1 and updateNumbers2. They are reset to -1 so the first
	/// tween value, 0, is always written.
	/// </summary>
	private int updateNumbersCounter1;
	private int updateNumbersCounter2;

	private bool isMenuOpen = false;
	private bool isSaving;
	/// <summary>
	/// When true, DrawScoreList returns before drawing rows. LoadScore sets it and SaveScore clears
	/// it.
	/// </summary>
	private bool keepHighscoreHidden;
	
	public bool InTransition() {
		return inTransition;
	}
	
	public bool OutTransition() {
		return outTransition;
	}

	public bool IsActive(){
		return gameObject.activeInHierarchy;
	}
	
	private void Start(){
		
		// Starting from the field's default of 0, the offset becomes minus the overlay width plus
		// the menu button's collider width. For example, 900 and 100 give -800. A 1400 wide
		// overlay gives -1300, which is clamped to -1100.
		sideMenuMovePosition -= btnMenuOverlay.GetComponent<UIWidget>().width;
		sideMenuMovePosition += (int)btnMenu.GetComponent<BoxCollider2D>().size.x;
		
		if(sideMenuMovePosition < -1100){sideMenuMovePosition = -1100;}
		
		// The side menu's width is the slide distance as a positive number.
		GetComponentInChildren<ScreenSideMenu>().setWidth(sideMenuMovePosition*-1);
		
		float newX = btnMenuOverlay.GetComponent<UIWidget>().width/2f;
		GetComponentInChildren<ScreenSideMenu>().gameObject.transform.localPosition = new Vector3(newX,GetComponentInChildren<ScreenSideMenu>().gameObject.transform.localPosition.y,0);
		// The side menu calls SwipeMenu(true) when it asks to close, which only acts if the menu
		// is open.
		GetComponentInChildren<ScreenSideMenu>().onCloseMenu += SwipeMenu;
		btnMenuOverlay.gameObject.SetActive(false);
		
		I2.Loc.LocalizationManager.OnLocalizeEvent += SetFeedback;
		I2.Loc.LocalizationManager.OnLocalizeEvent += UpdateTexts;

		// Hides the unlock button, and Reposition closes the gap it leaves in the button grid.
		if (GameSettings.IsPublicFreeStore) {
			NGUITools.SetActive(btnUnlock.gameObject, false);
			gridMainButtons.Reposition();
		}
	}

	private void Awake(){
		logic = FindObjectOfType(typeof(GameLogic)) as GameLogic;
	}
	
	private void SetFeedback(){
		
		// The int overload of Random.Range excludes its upper bound, so index is 0 to 4. Cases 0
		// and 1 (two in five) show the ads hint unless unlocked. Case 2 shows the save hint only
		// if allowSave holds. Anything else builds a term from the rocket index and variant, so
		// index 3 with variant 2 gives "score_feedback_3_2".
		int index = Random.Range(0,5);
		switch(index){
		case 0:
		case 1:
			if(PurchaseLogic.Instance.HasUnlocked){goto default;}
			txtInfo.text = I2.Loc.LocalizationManager.GetTermTranslation("score_feedback_ads");
			break;
		case 2:
			if(!allowSave()){goto default;}
			txtInfo.text = I2.Loc.LocalizationManager.GetTermTranslation("score_feedback_save");
			break;
		default:
			int rocketIndex = MasterIndexUtil.GetIndex(logic.rocketHits);
			int variant = Random.Range(0,5);
			txtInfo.text = I2.Loc.LocalizationManager.GetTermTranslation("score_feedback_" + rocketIndex + "_" + variant);
			break;
		}
	}
	
	
	private void UpdateTexts(){
		
		// The normal mode continue button saves a life, with an ad sprite when not unlocked. In
		// master mode it opens master mode instead.
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0){
			if(PurchaseLogic.Instance.HasUnlocked){
				btnContinue.GetComponentInChildren<UILabel>().text = I2.Loc.LocalizationManager.GetTermTranslation("score_save_btn");
				btnContinue.GetComponent<UISprite>().spriteName = "g_score_life";
				btnUnlock.GetComponentInChildren<UILabel>().text = I2.Loc.LocalizationManager.GetTermTranslation("score_ads_btn_purchased");
			}else{
				btnContinue.GetComponentInChildren<UILabel>().text = I2.Loc.LocalizationManager.GetTermTranslation("score_save_btn_ad");
				btnContinue.GetComponent<UISprite>().spriteName = "g_score_life_ad";
				btnUnlock.GetComponentInChildren<UILabel>().text = I2.Loc.LocalizationManager.GetTermTranslation("score_ads_btn");
			}
		}else{
			btnContinue.GetComponent<UISprite>().spriteName = "g_score-master";
			btnContinue.GetComponentInChildren<UILabel>().text = I2.Loc.LocalizationManager.GetTermTranslation("score_save_mastermode");
			
			if(PurchaseLogic.Instance.HasUnlocked){
				btnUnlock.GetComponentInChildren<UILabel>().text = I2.Loc.LocalizationManager.GetTermTranslation("score_ads_btn_purchased");
			}else{
				btnUnlock.GetComponentInChildren<UILabel>().text = I2.Loc.LocalizationManager.GetTermTranslation("score_ads_mastermode_btn");
			}
		}

		// For Swedish the first play-again label is left empty.
		switch(I2.Loc.LocalizationManager.CurrentLanguage){
			case "Swedish":
				labelPlayAgain1.text = string.Empty;
				break;
			default:
				labelPlayAgain1.text = I2.Loc.LocalizationManager.GetTermTranslation("score_play_label1");
				break;
		}	
	}
	
	
	public void Show(){
		
		gameObject.SetActive(true);
		

		hasSavedScore = false;
		hasBeatScore = false;

		_screenIndex = 0;
		StartCoroutine(ShowNow()); 
	}

	protected virtual IEnumerator ShowNow(){
		
		inTransition = true;
		clickBlock = false;

		// These subscriptions are removed in HideNow, so every Show must be matched by a Hide or
		// the handlers pile up.
		SocialLogic.scoreListUpdate += DrawScoreList;
		SocialLogic.facebookPostUpdate += ScoreSaved;
		SocialLogic.facebookLogin += LeaderboardDisplay;

		
		int scoreTop = 0;
		
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0) {
			scoreTop = PlayerPrefs.GetInt("SCORE_TOP",0);
		} else {
			scoreTop = PlayerPrefs.GetInt("SCORE_TOP_MASTER",0);
		}

		// The check is strictly greater. Tying the best is not a new best, and it sets
		// hasSavedScore so nothing is posted.
		if(logic.rocketHits > scoreTop){
			scoreTop = logic.rocketHits;
			hasBeatScore = true;
			if (PlayerPrefs.GetInt("MASTERMODE",0) == 0) {
				PlayerPrefs.SetInt("SCORE_TOP", logic.rocketHits);
			} else {
				PlayerPrefs.SetInt("SCORE_TOP_MASTER", logic.rocketHits);
			}
		}else{
			hasSavedScore = true;
		}

		if(logic.failedGame){
			if(hasBeatScore){
				GameAnalytics.NewDesignEvent("View:Score:FailedBeatScore",logic.rocketHits);
			}else{
				GameAnalytics.NewDesignEvent("View:Score:Failed",logic.rocketHits);
			}
		}else{
			GameAnalytics.NewDesignEvent("View:Score:Success");
		}
		
		txtScoreTop.text = "0";
		txtInfo.text = string.Empty;
		SetFeedback();

		UpdateTexts();

		// Clears and hides old leaderboard rows at once, before new data can arrive.
		foreach(UIWidget r in scoreList){
			UILabel lname = r.transform.Find("name").GetComponent<UILabel>();
			UILabel lscore = r.transform.Find("score").GetComponent<UILabel>();
			lname.text = string.Empty;
			lscore.text = string.Empty;
			r.FadeOut(0,0);
		}

		// Both branches give 0.2 s.
		float delay = PurchaseLogic.Instance.HasUnlocked ? 0.2f : 0.2f;

		yield return new WaitForSeconds(delay);

		updateNumbersCounter1 = updateNumbersCounter2 = -1;

		// On a new best only the current score counts up. Otherwise a second tween counts
		// txtScoreTop up to the stored best, 0.2 s later.
		if(hasBeatScore){
			txtScore.FadeIn(0.3f,0);
			bgScoreNewBest.FadeIn(0.3f,0);
			txtInfoNewBest.FadeIn(0.3f,0.3f);
			// iTween calls the named method on this object with each interpolated value from 0 up
			// to rocketHits over 0.6 s.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", (float)logic.rocketHits, "time", 0.6f, "delay", 0.3f, "onupdate", "updateNumbers1"));
		}else{
			txtScore.FadeIn(0.5f,0);
			bgScore.FadeIn(0.5f,0);
			txtInfo.FadeIn(0.5f,0.5f);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", (float)logic.rocketHits, "time", 0.6f, "delay", 0.3f, "onupdate", "updateNumbers1"));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", (float)scoreTop, "time", 0.6f, "delay", 0.5f, "onupdate", "updateNumbers2"));
		}
		
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0){
			foreach(UIWidget r in masterRockets){
				r.gameObject.SetActive(false);
			}
		}else{
			int index = 0;
			// Rockets from 0 up to the current section report their achievement and fade in fully,
			// staggered by 0.1 s each. For example, section 2 lights rockets 0 to 2.
			int section = MasterIndexUtil.GetIndex();

			foreach(UIWidget r in masterRockets){
				r.gameObject.SetActive(true);
				r.alpha = 0;
				// Ranks up to the current section are reported as achievements and shown fully;
				// higher ones stay at inactiveAlpha. Fades are staggered 0.1 s per rocket.
				if(index <= section){
					AchievementLogic.Instance.reportAchievement(index, "master_"+index);
					r.FadeIn(0.4f,0.1f*index);
				}else{
					r.FadeTo(inactiveAlpha,0.4f,0.1f*index);
				}
				index++;
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		
		btnTryAgain.FadeIn(0.5f,0);
		
		// In normal mode continue depends on allowSave. In master mode it is always enabled
		// because it opens master mode.
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0){
			
			isButtonContinueEnabled = allowSave();
			
			if(isButtonContinueEnabled){
				btnContinue.FadeIn(0.3f,0);
			}else{
				btnContinue.FadeTo(inactiveAlpha,0.3f,0);
			}
		}else{
			isButtonContinueEnabled = true;
			btnContinue.FadeIn(0.3f,0);
		}

		if (!GameSettings.IsPublicFreeStore) {
			if (PurchaseLogic.Instance.HasUnlocked) {
				btnUnlock.FadeTo(inactiveAlpha, 0.3f,0);
			}else{
				btnUnlock.FadeIn(0.3f,0);
			}
		}

		yield return new WaitForSeconds(0.3f);

		bgFacebookTitle.FadeIn(0.3f,0);
		// A logged-in player with a new best and an already loaded leaderboard reloads with rows
		// held hidden. DrawScoreList then posts the score, because hasSavedScore is still false.
		// With a new best and nothing loaded the score is posted directly. Otherwise the board is
		// only loaded. Logged-out players get the Facebook button.
		if(SocialLogic.Instance.IsUserLoggedIn){
			if(!hasSavedScore && SocialLogic.Instance.HasLoadedScore){
				LoadScore(true);
			}else if(!hasSavedScore){
				SaveScore();
			}else{
				LoadScore();
			}
		}else{
			btnFacebook.FadeIn(0.3f,0);	
		}

		btnMenu.FadeIn(0.3f,0);

		
		// Input is released here, but the Android back handler is only attached after the next 0.3
		// s wait.
		clickBlock = false;
		inTransition = false;

		yield return new WaitForSeconds(0.3f);
		ButtonHelper.FixColors(btnMenu.gameObject);


		gameObject.GetComponent<AndroidBack>().OnTrigger += OnAndroidBackTrigger;
	}
	
	
	/// <summary>
	/// Always false in master mode. Otherwise the active block's levelMin must exceed the stored
	/// SCORE_CURRENT, and the run must have nonzero hits, have failed, and not have completed the
	/// game. With SCORE_CURRENT 10, levelMin 20 and a failed 14-hit run the result is true.
	/// </summary>
	private bool allowSave(){

		if(PlayerPrefs.GetInt("MASTERMODE",0) != 0){
			return false;
		}

		int score = PlayerPrefs.GetInt("SCORE_CURRENT");
		int gamePoints = logic.blockActive.levelMin;
		bool allowScore = gamePoints > score;
		
		return  ( allowScore && logic.rocketHits != 0 && logic.failedGame && !logic.CheckGameComplete());
	}
	
	/// <summary>
	/// The cast truncates, so 3.7 writes "3". The label is only rewritten when that integer
	/// changes.
	/// </summary>
	private void updateNumbers1(float val){
		int newVal = (int)val;
		if(newVal != updateNumbersCounter1){
			updateNumbersCounter1 = newVal;	
			txtScore.text = string.Empty+newVal;
		}
	}
	
	private void updateNumbers2(float val){
		int newVal = (int)val;
		if(newVal != updateNumbersCounter2){
			updateNumbersCounter2 = newVal;	
			txtScoreTop.text = string.Empty+newVal;
		}
	}
	
	/// <summary>
	/// Instant reset. When not already fading out, as when called directly, every widget is zeroed
	/// at once. Inactive rockets get alpha set directly instead of a fade.
	/// </summary>
	public void HideFirst(){
		txtScore.text = "0";
		if(!outTransition){
			txtInfo.FadeOut(0,0);
			txtInfoNewBest.FadeOut(0,0);
			bgScore.FadeOut(0,0);
			bgScoreNewBest.FadeOut(0,0);
			btnTryAgain.FadeOut(0,0);
			btnContinue.FadeOut(0,0);
			if (!GameSettings.IsPublicFreeStore) {
				btnUnlock.FadeOut(0,0);
			}
			btnMenu.FadeOut(0,0);
			bgFacebookTitle.FadeOut(0,0);
			bgFacebookLeaderboard.FadeOut(0,0);
			btnFacebook.FadeOut(0,0);
			foreach(UIWidget r in masterRockets){
				if(r.gameObject.activeInHierarchy){
					r.FadeOut(0,0);
				}else{
					r.alpha = 0;
				}	
			}
		}
		_screenIndex = 0;
		outTransition = false;
		gameObject.SetActive(false);
	}
	
	public void Hide(){
		
		StartCoroutine(HideNow()); 
	}
	
	protected virtual IEnumerator HideNow(){
		
		// Closes an open side menu first. ClickMenu ignores this if a transition or click is
		// already blocking.
		if(isMenuOpen){ClickMenu();}

		outTransition = true;
		clickBlock = true;

		gameObject.GetComponent<AndroidBack>().OnTrigger -= OnAndroidBackTrigger;
		SocialLogic.scoreListUpdate -= DrawScoreList;
		SocialLogic.facebookPostUpdate -= ScoreSaved;
		SocialLogic.facebookLogin -= LeaderboardDisplay;

		// Stops pending "DoFade" coroutines on these widgets so a late fade-in from ShowNow or the
		// leaderboard flow cannot override the fade-out.
		btnFacebook.StopCoroutine("DoFade");
		bgFacebookLeaderboard.StopCoroutine("DoFade");
		bgFacebookTitle.StopCoroutine("DoFade");
		btnUnlock.StopCoroutine("DoFade");
		
		float speed = 0.4f;
		
		txtInfo.FadeOut(speed,0f);
		txtInfoNewBest.FadeOut(speed,0f);
		bgScore.FadeOut(speed,0f);
		bgScoreNewBest.FadeOut(speed,0f);
		btnTryAgain.FadeOut(speed,0f);
		btnContinue.FadeOut(speed,0f);
		btnMenu.FadeOut(speed,0);
		bgFacebookTitle.FadeOut(speed,0);
		bgFacebookLeaderboard.FadeOut(speed,0);
		btnFacebook.FadeOut(speed,0);
		if (!GameSettings.IsPublicFreeStore) {
			btnUnlock.FadeOut(speed,0f);
		}
		
		
		foreach(UIWidget r in masterRockets){
			if(r.gameObject.activeSelf){
				r.FadeOut(speed,0f);
			}
			
		}
		
		// Waits 0.5 s, slightly longer than the fades, before the ad check and deactivation.
		yield return new WaitForSeconds(speed + 0.1f);
		
		if(!GameSettings.Instance.GameAdContinue){
			GameLogic gc = FindObjectOfType(typeof(GameLogic)) as GameLogic;
			gc.HideAD();
		}
		
		HideFirst();
	}
	
	
	public int ScreenIndex(){
		return _screenIndex;
	}

	public void SwipeMenu(bool doClose){
		
		if(doClose && isMenuOpen){
			ClickMenu();
		}else if(!doClose && !isMenuOpen){
			ClickMenu();
		}
	}
	
	/// <summary>
	/// Slides the whole screen's local x to 0 or sideMenuMovePosition over 0.5 s. clickBlock stays
	/// set until ClickMenuComplete. Opening raises the overlay to depth 100 so it sits over the
	/// content. Closing drops it to -10 and deactivates it only after the slide finishes.
	/// </summary>
	public void ClickMenu(){
		
		if(inTransition || clickBlock){return;}
		clickBlock = true;
		int newX = 0;
		
		if(isMenuOpen){
			newX = 0;
			isMenuOpen = false;
			btnMenuOverlay.depth = -10;
		}else{
			newX = sideMenuMovePosition;
			isMenuOpen = true;
			btnMenuOverlay.depth = 100;
			btnMenuOverlay.gameObject.SetActive(true);
			bgMenu.GetComponent<ScreenSideMenu>().BeforeOpen();
		}
		
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true ,"x", newX, "time", 0.5f, "easetype", "easeInOutQuad",
		              				"oncomplete", "ClickMenuComplete", "oncompletetarget", gameObject));	
	}
	
	private void ClickMenuComplete(){
		clickBlock = false;	
		if(!isMenuOpen){
			btnMenuOverlay.gameObject.SetActive(false);
		}
	}
	
	public void ClickMenuClose(){
		if(isMenuOpen){
			ClickMenu();
		}
	}
	
	public void ClickShowMastermode(){
		GameLogic gc = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		gc.ShowMaster();
	}
	
	public void PlayContinue(){
		
		// PlayerPrefs.GetInt here defaults to 0, so an unset MASTERMODE counts as normal mode.
		if(clickBlock || !isButtonContinueEnabled){return;}

		if(PlayerPrefs.GetInt("MASTERMODE") == 0) {

			clickBlock = true;
			SoundEffectPlayer.Instance.PlayWithCooldown(0.03f,PrefabAudioManager.Instance.click,SoundEffectChannels.Game,0.2f);

			if(PurchaseLogic.Instance.HasUnlocked){
				PlayContinueComplete();
			}else{
				// Without the unlock, PlayContinue only sets index 4 and leaves clickBlock set.
				// PlayContinueComplete is not reached from here.
				_screenIndex = 4;
			}

		}else{
			ClickShowMastermode();
		}
	}
	
	/// <summary>
	/// Sets the score to the block's levelMin and stores it as SCORE_CURRENT. allowSave then fails
	/// for that block, since levelMin no longer exceeds SCORE_CURRENT.
	/// </summary>
	private void PlayContinueComplete(){
		
		if(GameSettings.IAPDebugModeMaster || PlayerPrefs.GetInt("MASTERMODE") == 0){
			logic.rocketHits = logic.blockActive.levelMin;
			PlayerPrefs.SetInt("SCORE_CURRENT", logic.blockActive.levelMin);
		}

		_screenIndex = 2;
		
		GameAnalytics.NewDesignEvent("View:Score:PlayContinue");
	}
	
	public void PlayRestart(){
		if(clickBlock){return;}
		// The replay count is incremented before analytics so the event carries the new total.
		logic.numOfReplays++;
		GameAnalytics.NewDesignEvent("View:Score:Replay",logic.numOfReplays);
		clickBlock = true;
		_screenIndex = 1;
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f,PrefabAudioManager.Instance.gameSuccess,SoundEffectChannels.Game,0.2f);
	}


	public void ClickUnlock(){
		if(inTransition || clickBlock || PurchaseLogic.Instance.HasUnlocked){return;}
		clickBlock = true;

		// Subscribes before starting the purchase so the result is not missed. UnlockComplete
		// unsubscribes on both success and failure.
		PurchaseLogic.storeUnlockUpdateEvent += UnlockComplete;

		PurchaseLogic.Instance.PurchaseUnlockAds();
		
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f,PrefabAudioManager.Instance.click,SoundEffectChannels.Game,0.2f);
	}

	private void UnlockComplete(bool success){
		clickBlock = false;
		
		PurchaseLogic.storeUnlockUpdateEvent -= UnlockComplete;
		
		if(success){
			btnUnlock.FadeTo(inactiveAlpha,0.3f,0);
			// Refreshes the labels so the unlock button shows its purchased text.
			UpdateTexts();
			GameAnalytics.NewBusinessEvent("USD", 1, "purchase", "unlock ads", "shop");
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "USD", 1f, "Purchase", "Unlock ads");
		}
	}


	public void ConnectFacebook(){
		Debug.Log("has: "+hasSavedScore);
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f,PrefabAudioManager.Instance.click,SoundEffectChannels.Game,0.2f);
		// If the score is already posted this only reloads the board. Otherwise it posts, and
		// ScoreSaved loads afterwards.
		if(hasSavedScore){
			LoadScore(false);
		}else{
			SaveScore();
		}
	}

	private void DrawScoreList(List<SocialLogicHighscoreItem> list){
		Debug.Log("show leaderboard "+list.Count+" , keepHighscoreHidden: "+keepHighscoreHidden);
		// A list that arrives before a successful post triggers a post. SaveScore ignores this
		// while a post is pending.
		if(!hasSavedScore){
			//something went wrong, try save score again
			SaveScore();
		}
		if(keepHighscoreHidden){
			return;
		}
		LeaderboardShow(false);

		int index = 0;

		foreach(UIWidget r in scoreList){
			if(index >= 3){
				break;
			}
			UILabel lname = r.transform.Find("name").GetComponent<UILabel>();
			UILabel lscore = r.transform.Find("score").GetComponent<UILabel>();
			UISprite ls = r.transform.Find("icon master").GetComponent<UISprite>();
			// Rows fade in 0.3 s apart. Rows beyond the list's length are cleared and faded out.
			float delay = 0.3f*index;

			if(index >= list.Count){
				lname.text = string.Empty;
				lscore.text = string.Empty;
				r.FadeOut(0.5f,delay);
			}else{
				Debug.Log("Score: "+list[index].username+" - "+list[index].score+" - "+list[index].isMe);
				lname.text = list[index].username;
				lscore.text = list[index].score.ToString();
				ls.gameObject.SetActive(list[index].isMaster);
				r.FadeIn(0.5f,delay);
			}

			index++;
		}
	}

	private void LoadScore(bool keepHighscoreHiddenOnce = false){
		// The flag applies only to the next DrawScoreList unless a SaveScore clears it first.
		keepHighscoreHidden = keepHighscoreHiddenOnce;

		Debug.Log("load new leaderboard");
		LeaderboardShow(true);
		SocialLogic.Instance.LoadScore();
	}

	private void SaveScore(){
		// hasSavedScore and isSaving keep a second PostScore from starting while one is pending or
		// done.
		if(hasSavedScore || isSaving){return;}
		Debug.Log("save score");
		LeaderboardShow(true);
		keepHighscoreHidden = false;

		isSaving = true;

		int gamePoints = logic.rocketHits;

		if(PlayerPrefs.GetInt("MASTERMODE",0) == 1){
			// In master mode 1000 is added before posting, so 14 hits post 1014.
			gamePoints += 1000;
		}

		SocialLogic.Instance.PostScore(gamePoints);
	}

	/// <summary>
	/// Success marks the score saved and loads the board. Failure hides the board and brings back
	/// the Facebook button, so the player can retry through ConnectFacebook.
	/// </summary>
	private void ScoreSaved(bool success){
		Debug.Log("score is saved: "+success);
		isSaving = false;
		if(success){
			hasSavedScore = true;
			LoadScore(false);
		}else{
			hasSavedScore = false;
			LeaderboardHide();
		}
	}

	private void LeaderboardShow(bool isLoading){
		btnFacebook.FadeOut(0.3f,0);
		bgFacebookLeaderboard.FadeIn(0.5f,0);
		if(isLoading){
			txtFacebookLoading.FadeIn(0.5f,0);
		}else{
			txtFacebookLoading.FadeOut(0.5f,0);
		}
		Debug.Log("Loading text show "+isLoading);
	}

	private void LeaderboardHide(){
		bgFacebookLeaderboard.FadeOut(0.5f,0);
		btnFacebook.FadeIn(0.5f,0.3f);
	}

	/// <summary>
	/// Only a logout changes the display. A login event is ignored here.
	/// </summary>
	private void LeaderboardDisplay(bool userLoggedIn){
		if(!userLoggedIn){
			LeaderboardHide();
		}
	}


	/// <summary>
	/// Back first closes an open menu. Otherwise it resets the game through GameLogic.
	/// </summary>
	private void OnAndroidBackTrigger(){
		if(isMenuOpen){
			SwipeMenu(true);
		}else{
			GameLogic gc = FindObjectOfType(typeof(GameLogic)) as GameLogic;
			gc.ResetGame(false);
		}
	}
}
