/*
 * Drives the side menu's buttons and its swipe-to-close gesture. A shared clickBlock flag gates
 * the social, unlock and restore buttons: each request sets it and the matching callback clears
 * it, and enabling or disabling the menu also resets it. Store and social results arrive through
 * static events the menu subscribes to around each request, and button visibility follows login
 * and unlock state. Clearing progress goes through a native alert whose answer is compared with
 * the localized OK label.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class ScreenSideMenu : MonoBehaviour
{
	public UIWidget btnFacebook, btnUnlock, txtFacebookConnect, txtFacebookPost, btnMaster, btnRestore;
	public UIWidget[] btnLanguages;
	public UIGrid list;

	/// <summary>
	/// onCloseMenu receives true when the touch moved rightward and false when it moved leftward.
	/// </summary>
	public delegate void OnClose(bool doClose);
	public event OnClose onCloseMenu;

	/// <summary>
	/// Subscribes to login results and syncs the social labels at once; free-store builds hide
	/// unlock and restore, other builds set the unlock button from the current unlock state without
	/// analytics.
	/// </summary>
	void OnEnable() {
		SocialLogic.facebookLogin += SocialComplete;
		SocialComplete(SocialLogic.Instance.IsUserLoggedIn);
		
		if (GameSettings.IsPublicFreeStore) {
			NGUITools.SetActive(btnRestore.gameObject, false);
			NGUITools.SetActive(btnUnlock.gameObject, false);
		} else {
			
			UnlockComplete(PurchaseLogic.Instance.HasUnlocked, true);
		}
		// Enabling always releases clickBlock, even if a request began before the menu was
		// disabled.
		clickBlock = false;
	}

	/// <summary>
	/// Refreshes the language radio buttons and shows the master button only when MASTERMODE is
	/// non-zero.
	/// </summary>
	public void BeforeOpen() {
		UpdateLanguage();

		if (PlayerPrefs.GetInt("MASTERMODE", 0) == 0)
			btnMaster.gameObject.SetActive(false);
		else
			btnMaster.gameObject.SetActive(true);	
	}

	/// <summary>
	/// Unsubscribes from login results and blocks clicks while the menu is hidden.
	/// </summary>
	void OnDisable() {
		SocialLogic.facebookLogin -= SocialComplete;
		clickBlock = true;
	}

	public void setWidth(int width) {
		UITexture texture = gameObject.GetComponent<UITexture>();
		texture.width = width;
	}
	
	/// <summary>
	/// Ignores its argument and reads IsUserLoggedIn directly to choose between the post and
	/// connect labels.
	/// </summary>
	void SocialComplete(bool success) {
		clickBlock = false;
		if (SocialLogic.Instance.IsUserLoggedIn)
		{
			txtFacebookPost.gameObject.SetActive(true);
			txtFacebookConnect.gameObject.SetActive(false);
		}
		else
		{
			txtFacebookPost.gameObject.SetActive(false);
			txtFacebookConnect.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Removes the single-argument handler so each purchase gets one result, and OnEnable's call
	/// drops any pending one too; success fades the unlock button to 0.2 and logs a purchase unless
	/// skipLogs is set, failure fades it back in and logs a warning.
	/// </summary>
	void UnlockComplete(bool success, bool skipLogs = false) {
		clickBlock = false;
		PurchaseLogic.storeUnlockUpdateEvent -= UnlockComplete;
		
		if (success) {
			if (!skipLogs) {
				GameAnalytics.NewBusinessEvent("USD", 1, "purchase", "unlock ads", "shop");
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "USD", 1f, "Purchase", "Unlock ads");
			}
 			NGUIExtension.FadeTo(btnUnlock.GetComponent<UIWidget>(), 0.2f, 0.3f);
		} else {
			if (!skipLogs) {
				GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "Couldn't purchase unlock ads");
			}
			NGUIExtension.FadeIn(btnUnlock.GetComponent<UIWidget>(), 0.3f);
		}
	}

	// The store event passes only the result; this form lets UnlockComplete subscribe to it.
	void UnlockComplete(bool success) {
		UnlockComplete(success, false);
	}
	
	
	bool clickBlock = true;
	
	/// <summary>
	/// When logged in this does nothing; otherwise it blocks clicks until SocialComplete or
	/// re-enabling releases them, then calls LoadScore.
	/// </summary>
	public void ClickFacebook() {
		if(clickBlock)
			return;

		if (SocialLogic.Instance.IsUserLoggedIn) {

		} else {
			clickBlock = true;
			SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);
			SocialLogic.Instance.LoadScore();
		}
	}

	public void ClickUnlock() {
		Debug.Log("Click unlock: " + clickBlock);
		// Ignored while blocked or already unlocked; the handler is subscribed before the purchase
		// starts, so a result raised during that call is still received.
		if(clickBlock || PurchaseLogic.Instance.HasUnlocked)
			return;
		
		clickBlock = true;
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);
		
		PurchaseLogic.storeUnlockUpdateEvent += UnlockComplete;
		PurchaseLogic.Instance.PurchaseUnlockAds();
	}

	public void ClickMastermode() {
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);
		
		GameLogic logic = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		logic.ShowMaster();
	}

	public void ClickGetInTouch() {
		GameAnalytics.NewDesignEvent("Link:Midavik");
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);
		
		// The link comes from a localized term, so each language can point to its own address.
		string midavik_link = I2.Loc.LocalizationManager.GetTermTranslation("midavik_link" );
		Application.OpenURL(midavik_link);
	}

	public void ClickClearProgress() {
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);

		var title = I2.Loc.LocalizationManager.GetTermTranslation("reset_title" );
		var message = I2.Loc.LocalizationManager.GetTermTranslation("reset_body");
		var ok = I2.Loc.LocalizationManager.GetTermTranslation("reset_btn_ok");
		var cancel = I2.Loc.LocalizationManager.GetTermTranslation("reset_btn_cancel");

		// The answer arrives through alertButtonClickedEvent and is handled by ClearProgress.
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent += ClearProgress;
		Prime31.EtceteraAndroid.showAlert(title, message, ok, cancel);
	}
	
	/// <summary>
	/// Unsubscribes before acting, so one alert yields one answer; any answer other than the
	/// localized OK label keeps all progress.
	/// </summary>
	void ClearProgress(string msg) {
		Debug.Log("click: " + msg);
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= ClearProgress;
		
		if (msg == I2.Loc.LocalizationManager.GetTermTranslation("reset_btn_ok")) {
			// HasUnlocked is read before DeleteAll and written back after, so the wipe leaves the
			// unlock state as it was.
			bool hasUnlocked = PurchaseLogic.Instance.HasUnlocked;
			PlayerPrefs.DeleteAll();
			PurchaseLogic.Instance.HasUnlocked = hasUnlocked;
			
			GameLogic logic = FindObjectOfType(typeof(GameLogic)) as GameLogic;
			logic.ResetGame(false);
			
			HelperUtil.UpdateAdIndex();
		}
	}

	public void ClickLanguageEN() {
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);
		GameAnalytics.NewDesignEvent("Language:EN");
		
		UpdateLanguage("English");
	}
	
	public void ClickLanguageSE() {
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);
		GameAnalytics.NewDesignEvent("Language:SE");
		
		UpdateLanguage("Swedish");
	}

	/// <summary>
	/// With an argument, saves and applies that language; either way it reads LANGUAGE back and
	/// lights the matching radio button. Missing or unknown values fall to default and select
	/// English at index 0, Swedish is index 1, so btnLanguages must follow that order.
	/// </summary>
	void UpdateLanguage(string setLanguage = null) {
		if (setLanguage != null) {
			PlayerPrefs.SetString("LANGUAGE", setLanguage);
			I2.Loc.LocalizationManager.CurrentLanguage = setLanguage;
		}

		int selectedLanguage = 0;
		string language = PlayerPrefs.GetString("LANGUAGE");
		switch (language) {
			default:
			case "English":
				selectedLanguage = 0;
				break;
			case "Swedish":
				selectedLanguage = 1;
				break;
		}

		for (int i = 0; i < btnLanguages.Length; i++) {
			bool setOn = i == selectedLanguage;
			btnLanguages[i].GetComponentInChildren<UISprite>().spriteName = setOn ? "g_home-radio-on" : "g_home-radio-off";
		}
	}
	
	public void ClickReview() {
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);
		
		var title = I2.Loc.LocalizationManager.GetTermTranslation("review_title");
		var message = I2.Loc.LocalizationManager.GetTermTranslation("review_body");
		Prime31.EtceteraAndroid.askForReviewNow(title, message, false);
	}

	public void ClickRestorePurchases() {
		if(clickBlock)
			return;
		
		clickBlock = true;
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.click, SoundEffectChannels.Game, 0.2f);

		PurchaseLogic.storeUnlockUpdateEvent += UnlockCompleteRestore;
		PurchaseLogic.Instance.RestorePurchases();
	}

	/// <summary>
	/// Like UnlockComplete, fades the unlock button by the result and unsubscribes itself, but logs
	/// nothing.
	/// </summary>
	void UnlockCompleteRestore(bool success) {
		clickBlock = false;
		PurchaseLogic.storeUnlockUpdateEvent -= UnlockCompleteRestore;
		
		if (success) {
			NGUIExtension.FadeTo(btnUnlock.GetComponent<UIWidget>(), 0.2f, 0.3f);
		} else {
			NGUIExtension.FadeIn(btnUnlock.GetComponent<UIWidget>(), 0.3f);
		}
	}
	
	// Update is called once per frame
	Vector2 swipeStartPosition;
	float swipeStartTime;
	
	/// <summary>
	/// Tracks a swipe on the first touch: Began records position and time, and Ended measures
	/// distance and speed, closing the menu when it moved more than 200 pixels at over 1000 pixels
	/// per second. Example: 300 pixels in 0.2 seconds is 1500 per second, which closes it.
	/// </summary>
	void Update() {
		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Ended) {
				Vector2 endPosition = Input.GetTouch(0).position;
				Vector2 swipe = endPosition - swipeStartPosition;
				float swipeDistance = Mathf.Sqrt(Mathf.Pow(swipe.x, 2) + Mathf.Pow(swipe.y, 2));
				float swipeArctan = Mathf.Atan(swipe.y / swipe.x) * Mathf.Rad2Deg;
				float newSwipeTime = Time.time - swipeStartTime;
				
				float speed = swipeDistance / newSwipeTime;
				
				if(swipeStartPosition.x < endPosition.x) {
					// right > left
					if(swipeArctan < 0) {
						swipeArctan *= -1;
					}
					if(swipeDistance > 200 && speed > 1000) {
						if(onCloseMenu != null) {
							onCloseMenu(true);
						}
					}
				} else if(swipeStartPosition.x > endPosition.x) {
					// left > right
					if(swipeArctan < 0) {
						swipeArctan *= -1;
					}
					if(swipeDistance > 200 && speed > 1000) {
						if(onCloseMenu != null) {
							onCloseMenu(false);
						}
					}
				}
			}
		}
		// Began is checked after Ended, so a start recorded in this frame is used only when a
		// later frame ends the touch.
		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Began) {
				swipeStartPosition = Input.GetTouch(0).position;
				swipeStartTime = Time.time;
			}
		}
	}
}
