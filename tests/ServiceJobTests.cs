// Purchases, Facebook, achievements, friends, the side menu's buttons, the debug helpers and the
// push message, each started as the host starts it.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceJobTests
{
	/// <summary>
	/// Reads the translation of a term in the current language, so assertions match the text the
	/// game prints whatever language is active; after a language switch it returns the new
	/// language's text.
	/// </summary>
	static string T(string term) { return I2.Loc.LocalizationManager.GetTermTranslation(term); }

	/// <summary>
	/// Waits until the home screen takes clicks, opens the menu and waits 0.6 s for the slide; the
	/// menu counts as open once the home screen sits left of zero. The swipe test treats the
	/// returned component's parent transform as the home screen.
	/// </summary>
	static ScreenSideMenu OpenHomeMenu()
	{
		ScreenHome home = Play.AtHome();
		Play.Run("click ScreenHome.ClickMenu", "wait 0.6");
		Assert.True(home.transform.localPosition.x < 0f, "menu did not open");
		return home.bgMenu.GetComponent<ScreenSideMenu>();
	}

	[Fact]
	public void UnlockFailsUnpaidAndSucceedsOnlyOnceBought()
	{
		Play.Start();
		ScreenSideMenu menu = OpenHomeMenu();
		// With nothing bought, the unlock click prints the no-payments alert, leaves the unlock
		// unset and keeps the button fully opaque.
		string unpaid = Play.Output(() => Play.Run("click ScreenSideMenu.ClickUnlock", "wait 0.5"));
		Assert.Contains(T("purchase_error_nopayments"), unpaid);
		Assert.False(PurchaseLogic.Instance.HasUnlocked);
		Assert.Equal(1f, menu.btnUnlock.alpha);

		// Marks the product id as bought in the billing layer, so the same click now succeeds and
		// the button dims to 0.2 alpha, compared to 3 decimals.
		Prime31.GoogleIAB.MarkBoughtForTest("unlockad");
		string paid = Play.Output(() => Play.Run("click ScreenSideMenu.ClickUnlock", "wait 0.5"));
		Assert.Contains(T("purchase_success_ads"), paid);
		Assert.True(PurchaseLogic.Instance.HasUnlocked);
		Assert.Equal(0.2f, menu.btnUnlock.alpha, 3);
	}

	[Fact]
	public void RestoreWithNothingBoughtShowsNoRestoreAlert()
	{
		Play.Start();
		OpenHomeMenu();
		string output = Play.Output(() => Play.Run("click ScreenSideMenu.ClickRestorePurchases", "wait 0.5"));
		Assert.Contains(T("purchase_error_norestore"), output);
		Assert.False(PurchaseLogic.Instance.HasUnlocked);
	}

	[Fact]
	public void FacebookLoginFetchesUserLoadsScoresAndShowsConnected()
	{
		Play.Start();
		ScreenSideMenu menu = OpenHomeMenu();
		Play.Run("click ScreenSideMenu.ClickFacebook");
		// Login is done once the score has loaded, within 2 s; it leaves a Facebook id in prefs,
		// at least one friend in ranks 0 to 99, and the post label shown in place of the connect
		// label.
		Assert.True(Play.Until(() => SocialLogic.Instance.HasLoadedScore, 2f));
		Assert.NotEmpty(PlayerPrefs.GetString("SocialFacebookId"));
		Assert.NotEmpty(LeadboardList.Instance.GetFriends(0, 99));
		Assert.True(menu.txtFacebookPost.gameObject.activeSelf && !menu.txtFacebookConnect.gameObject.activeSelf);
		// A second Facebook click while connected, followed by unlock, still gives the no-payments
		// alert, so login grants no unlock.
		string unlock = Play.Output(() => Play.Run("click ScreenSideMenu.ClickFacebook", "click ScreenSideMenu.ClickUnlock", "wait 0.5"));
		Assert.Contains(T("purchase_error_nopayments"), unlock);
	}

	[Fact]
	public void MasterRankAchievementQueuesOfflineAndIsSentAfterLogin()
	{
		Play.Start();
		// Master mode is set before the level, so one miss ends a master run and earns rank 0
		// while offline.
		PlayerPrefs.SetInt("MASTERMODE", 1);
		Play.StartLevel();
		Play.Miss();
		Assert.True(Play.Until(() => Play.Find<ScreenScore>() != null && !Play.Find<ScreenScore>().InTransition(), 30f), "no score screen");
		// Offline, the achievement is queued in the log as a Facebook entry; after connecting it
		// is posted and the log holds exactly the one game-centre entry.
		Assert.Contains(";fb,0", PlayerPrefs.GetString("aclog"));
		string output = Play.Output(() => Play.Run("click ScreenScore.ConnectFacebook", "wait 0.5"));
		Assert.Contains("post achievement 0", output);
		Assert.Equal(";gc,master_0", PlayerPrefs.GetString("aclog"));
	}

	[Fact]
	public void FriendInRangeIsNamedAndABeatenFriendIsPushedOnce()
	{
		Play.Start();
		// The saved score of 12 and the id and name are set before the login click, so the pushed
		// message carries this id and name.
		PlayerPrefs.SetInt("SCORE_CURRENT", 12);
		PlayerPrefs.SetString("SocialFacebookId", "100000000000001");
		PlayerPrefs.SetString("SocialFacebookName", "Local Player");
		Play.AtHome();
		Play.Run("click ScreenSideMenu.ClickFacebook");
		Assert.True(Play.Until(() => SocialLogic.Instance.HasLoadedScore, 2f));
		Play.StartLevel();
		UILabel name = Play.Find<FriendNameDisplay>().label;
		Assert.True(Play.Until(() => name.alpha > 0f, 5f));
		Assert.NotEmpty(name.text);
		string output = Play.Output(() =>
		{
			Play.TapWhenAimed();
			Play.TapWhenAimed();
			// Two aimed hits take the count from the saved 12 to 14; a single push line across
			// both hits shows the beaten friend is pushed once.
			Assert.True(Play.Until(() => Play.Logic.rocketHits == 14, 3f));
		});
		Assert.Single(Regex.Matches(output, "push to friend"));
		Assert.Contains("\"id\":\"100000000000001\"", output);
		Assert.Contains("\"user\":\"Local Player\"", output);
	}

	[Fact]
	public void LanguageButtonsSaveLanguageSwitchTextsAndRadios()
	{
		Play.Start();
		ScreenSideMenu menu = OpenHomeMenu();
		// English is chosen first, so the captured cancel text is English. The radio checks rely
		// on English at index 0 and Swedish at index 1.
		Play.Run("click ScreenSideMenu.ClickLanguageEN");
		string english = T("reset_btn_cancel");
		Play.Run("click ScreenSideMenu.ClickLanguageSE");
		Assert.Equal("Swedish", PlayerPrefs.GetString("LANGUAGE"));
		Assert.NotEqual(english, T("reset_btn_cancel"));
		Assert.Equal("g_home-radio-off", menu.btnLanguages[0].GetComponentInChildren<UISprite>().spriteName);
		Assert.Equal("g_home-radio-on", menu.btnLanguages[1].GetComponentInChildren<UISprite>().spriteName);
	}

	[Fact]
	public void ClearProgressCancelKeepsAllAndOkWipesAllButUnlock()
	{
		Play.Start();
		PlayerPrefs.SetInt("SCORE_CURRENT", 20);
		PlayerPrefs.SetInt("SCORE_TOP", 30);
		PlayerPrefs.SetInt("UNLOCKED_AD", 1);
		OpenHomeMenu();
		// The alert is answered by its localized button text. After cancel, the top score and the
		// current 20 hits are untouched.
		Play.Run("click ScreenSideMenu.ClickClearProgress", "alert " + T("reset_btn_cancel"), "wait 1");
		Assert.Equal(30, PlayerPrefs.GetInt("SCORE_TOP"));
		Assert.Equal(20, Play.Logic.rocketHits);

		Play.Run("click ScreenSideMenu.ClickClearProgress", "alert " + T("reset_btn_ok"));
		// OK resets the hits to 0 and brings the home screen back to x 0. It clears the top score
		// but keeps the unlock saved under UNLOCKED_AD.
		Assert.True(Play.Until(() => Play.Logic.rocketHits == 0, 3f), "game not reset");
		Assert.Equal(0f, Play.AtHome().transform.localPosition.x, 3);
		Assert.Equal(0, PlayerPrefs.GetInt("SCORE_TOP"));
		Assert.True(PurchaseLogic.Instance.HasUnlocked);
	}

	[Fact]
	public void SideMenuOpensClosesBySwipeAndBackThenBackQuits()
	{
		Play.Start();
		Transform home = OpenHomeMenu().transform.parent;
		// Swipe right closes the menu, swipe left opens it, and back closes it without quitting;
		// only a back on the closed home screen asks to quit.
		Play.Run("swipe right", "wait 0.6");
		Assert.Equal(0f, home.localPosition.x, 3);
		Play.Run("swipe left", "wait 0.6");
		Assert.True(home.localPosition.x < 0f);
		Play.Run("back", "wait 0.6");
		Assert.Equal(0f, home.localPosition.x, 3);
		Assert.False(Engine.QuitRequested);
		Play.Run("back");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ReviewShowsDialogAndGetInTouchOpensContactLink()
	{
		Play.Start();
		OpenHomeMenu();
		// Both clicks print their effect: the review prompt with the localized title and the
		// opened contact link.
		string output = Play.Output(() => Play.Run("click ScreenSideMenu.ClickReview", "click ScreenSideMenu.ClickGetInTouch"));
		Assert.Contains("Review prompt: " + T("review_title"), output);
		Assert.Contains("[open url] " + T("midavik_link"), output);
	}

	[Fact]
	public void DebugLevelSkipsHomeAndPlaysThatBlock()
	{
		// The debug level is set before GameLogic wakes, so the game goes straight to play on
		// Block 4 and never makes a home screen.
		Play.Start(setup: logic => logic.rocketDebugLevel = 4);
		Assert.True(Play.Until(() => Play.State == "GamePlayState"));
		Assert.Equal("Block 4", Play.Logic.blockActive.name);
		Assert.Null(Play.Find<ScreenHome>());
	}

	[Fact]
	public void DebugButtonsSaveProgressOrUnlockAndReloadTheScene()
	{
		Play.Start();
		Play.AtHome();
		GameLogic first = Play.Logic;
		// SetRockets saves 98 as the current score and master index 4, then reloads the scene.
		// Unity's overloaded == makes the destroyed GameLogic equal null, which is how the reload
		// shows.
		Play.Find<DebugController>().rockets = 98;
		Play.Run("click DebugController.SetRockets");
		Assert.True(first == null, "scene not reloaded");
		Assert.Equal(98, PlayerPrefs.GetInt("SCORE_CURRENT"));
		Assert.Equal(4, PlayerPrefs.GetInt("MASTERINDEX"));

		// Each debug button reloads, so the home screen is awaited again before every click;
		// clearing prefs also drops the unlock.
		Play.AtHome();
		Play.Run("click ScreenHome.DebugUnlockAds");
		Assert.True(PurchaseLogic.Instance.HasUnlocked);
		Play.AtHome();
		Play.Run("click ScreenHome.DebugClearPrefs");
		Assert.Equal(0, PlayerPrefs.GetInt("SCORE_CURRENT"));
		Assert.False(PurchaseLogic.Instance.HasUnlocked);
	}

	[Fact]
	public void PushMessageIsLogged()
	{
		Play.Start();
		// The push callback is called directly with a JSON payload, and the raw payload must
		// appear in the output.
		string output = Play.Output(() => App42PushLogic.Instance.OnGCMLastMessageSuccess("{\"alert\":\"hello\"}"));
		Assert.Contains("{\"alert\":\"hello\"}", output);
	}
}
