/*
 * Plays the game end to end through the Play helper. Each test starts the game and usually brings
 * up the home screen or a level. It then taps, misses, clicks named screen methods or waits, and
 * checks screens, labels, game state names, saved PlayerPrefs and captured log text. Conditions
 * given to Play.Until are evaluated again and again as the game runs, so screens that only pass by
 * are caught in flags the condition sets. Play.Output returns the log written inside its action,
 * and the tests search it for sound, URL and alert lines. Several tests set rocketHits or
 * PlayerPrefs between Start and StartLevel to reach late-game cases quickly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game from its start to the master screen, each part started the way the host starts it.</summary>
public class JobTests
{
	/// <summary>
	/// Looked up on each read, so these give null whenever that screen is not present; later
	/// asserts rely on that.
	/// </summary>
	static ScreenHome Home { get { return Play.Find<ScreenHome>(); } }
	static ScreenScore Score { get { return Play.Find<ScreenScore>(); } }

	[Fact]
	public void StartShowsHomeWithSavedScoresAndBlinkingHint()
	{
		string log = Play.Output(() =>
		{
			Play.Start();
			// Set after Start but before AtHome, and the assertions below expect the home labels
			// to show exactly these values.
			PlayerPrefs.SetInt("SCORE_CURRENT", 7);
			PlayerPrefs.SetInt("SCORE_TOP", 30);
			// Before the home screen, every level block is expected to be inactive and no HUD to
			// exist.
			Assert.All(Play.Logic.blockList, b => Assert.False(b.gameObject.activeSelf));
			Assert.Null(Play.Find<ScreenHUD>());
			Play.AtHome();
		});
		Assert.Contains("IsInitialized='True'", log);
		Assert.Contains("Review prompt", log);
		Assert.Equal("7", Home.txtScoreSaved.GetComponent<UILabel>().text);
		Assert.Equal("30", Home.txtScoreTop.GetComponent<UILabel>().text);
		Assert.Equal("99", Home.txt99.text);
		List<float> alphas = new List<float>();
		// The condition returns false, so it keeps sampling the hint's alpha for the full 3
		// seconds. The blink check passes only if some sample falls below 0.1 and another rises
		// above 0.9.
		Play.Until(() => { alphas.Add(Home.txtTap.alpha); return false; }, 3f);
		Assert.True(alphas.Exists(a => a < 0.1f) && alphas.Exists(a => a > 0.9f), "tap hint does not blink");
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void StartClickIgnoredWhileHomeComesInThenBuildsALevel()
	{
		Play.Start();
		// Waits until home is still animating in, so the click below lands mid-transition and is
		// expected to leave the screen index at 0.
		Assert.True(Play.Until(() => Home != null && Home.InTransition()));
		Play.Run("click ScreenHome.ClickStart");
		Assert.Equal(0, Home.ScreenIndex());
		Play.StartLevel();
		GameLogic logic = Play.Logic;
		// The new level's hit count must lie within the chosen block's levelMin..levelMax range.
		Assert.InRange(logic.rocketHits, logic.blockActive.levelMin, logic.blockActive.levelMax);
		Assert.Equal(4, logic.clusterList.Count);
		Assert.Equal(4, logic.rocketList.Count);
		// The HUD score is shown with two digits: "00" here, "01" after the first hit below.
		Assert.Equal("00", logic.screenHUD.txtScore.text);
	}

	[Fact]
	public void TapOnAimedRocketHitsAndScores()
	{
		Play.Start();
		Play.StartLevel();
		Assert.True(Play.Until(Play.Aimed));
		Rocket first = (Rocket)Play.Logic.activeRocket;
		string log = Play.Output(() =>
		{
			Play.Run("tap");
			// The cast to object makes this a reference comparison, so any == operator on the
			// rocket's type is bypassed. The wait ends once a different rocket is active.
			Assert.True(Play.Until(() => (object)Play.Logic.activeRocket != first && Play.Logic.activeRocket != null, 5f));
		});
		Assert.True(first.isCollided);
		Assert.Equal(1, Play.Logic.rocketHits);
		Assert.Equal("01", Play.Logic.screenHUD.txtScore.text);
		Assert.Contains("[sound] explosion", log);
	}

	/// <summary>At 50 hits, with Block 2 the last played, the pick avoids it: a double or triple block.</summary>
	[Fact]
	public void MultiRocketReleasesChildrenThatScore()
	{
		Play.Start();
		Play.AtHome();
		Play.Logic.rocketHits = 50;
		Play.Logic.blockActive = System.Array.Find(Play.Logic.blockList, b => b.name == "Block 2");
		Play.StartLevel();
		// Taps away every aimed rocket that is not a RocketMultiple until one is aimed, giving up
		// after 60 seconds.
		Assert.True(Play.Until(() =>
		{
			if (Play.Aimed() && !(Play.Logic.activeRocket is RocketMultiple))
				Play.Run("tap");
			return Play.Aimed() && Play.Logic.activeRocket is RocketMultiple;
		}, 60f));
		RocketMultiple parent = (RocketMultiple)Play.Logic.activeRocket;
		int hits = Play.Logic.rocketHits;
		Play.Run("tap");
		Assert.True(parent.isFinished && parent.isCollided);
		List<Rocket> children = Play.Logic.rocketList.ConvertAll(r => (Rocket)r).FindAll(r => r.isChild && r.isReleased);
		// A Double rocket is expected to release 2 children, any other multiple type 3.
		Assert.Equal(parent.rocketType == Rocket.typeRocketDefault.Double ? 2 : 3, children.Count);
		// The angle between the first two children's backward directions must be 360 / count
		// within 1 degree: 180 for two, 120 for three. The clamp keeps rounding from pushing the
		// dot product outside Acos's domain.
		Vector3 a = -children[0].transform.right, b = -children[1].transform.right;
		Assert.Equal(360.0 / children.Count, System.Math.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f)) * 180.0 / System.Math.PI, 1.0);
		Play.Until(() => children.TrueForAll(c => c.isFinished), 5f);
		// Every child that collided adds exactly one hit on top of the parent's count.
		Assert.Equal(hits + children.FindAll(c => c.isCollided).Count, Play.Logic.rocketHits);
		Assert.True(Play.Logic.rocketHits > hits, "no child hit");
	}

	[Fact]
	public void MissEndsTheRunOnTheScoreScreen()
	{
		Play.Start();
		Play.StartLevel();
		List<string> states = new List<string>();
		string log = Play.Output(() =>
		{
			Play.Miss();
			Assert.True(Play.Until(() => { states.Add(Play.State); return Score != null; }));
		});
		Assert.True(Play.Logic.failedGame);
		// Distinct keeps first-seen order, so after the play state is dropped the recorded states
		// must run End, then LevelUp, then Over.
		Assert.Equal(new[] { "GameLevelEndState", "GameLevelUpState", "GameOverState" }, states.FindAll(s => s != "GamePlayState").Distinct());
		Assert.Contains(Play.Logic.blockActive.name + ":End:Failed", log);
	}

	[Fact]
	public void ClearedLevelPicksAnotherBlockForTheNewCount()
	{
		Play.Start();
		Play.StartLevel();
		LevelBlock first = Play.Logic.blockActive;
		Play.WinLevel();
		List<string> states = new List<string>();
		Assert.True(Play.Until(() => { states.Add(Play.State); return Play.State == "GamePlayState"; }, 30f));
		Assert.Contains("GameLevelUpState", states);
		// Four hits in one level, one per rocket of the four-rocket level, and the next block must
		// both differ and allow a count of 4.
		Assert.Equal(4, Play.Logic.rocketHits);
		Assert.NotSame(first, Play.Logic.blockActive);
		Assert.InRange(4, Play.Logic.blockActive.levelMin, Play.Logic.blockActive.levelMax);
	}

	[Fact]
	public void ScoreScreenStoresNewBestAndReplaysWithoutHome()
	{
		Play.Start();
		Play.StartLevel();
		Play.TapWhenAimed();
		Play.Miss();
		Assert.True(Play.Until(() => Score != null && !Score.InTransition()));
		Play.Run("wait 1");
		// The single hit scored before the miss becomes the stored best.
		Assert.Equal(1, PlayerPrefs.GetInt("SCORE_TOP"));
		Assert.Equal("1", Score.txtScore.text);
		Assert.NotEmpty(Score.txtInfo.text);
		Assert.True(Score.btnContinue.alpha < 0.5f, "continue usable without allowSave");
		bool homeShown = false;
		Play.Run("click ScreenScore.PlayRestart");
		// The flag is OR-ed on every evaluation, so a home screen shown even briefly during the
		// restart would fail the test.
		Assert.True(Play.Until(() => { homeShown |= Home != null; return Play.State == "GamePlayState"; }));
		Assert.False(homeShown);
	}

	[Fact]
	public void ContinueWithoutUnlockShowsAdThenSavedScreenThenSameBlock()
	{
		Play.Start();
		Play.AtHome();
		// With 98 hits, continuing after a miss must keep the count and the saved current score at
		// 98 and replay the same block.
		Play.Logic.rocketHits = 98;
		Play.StartLevel();
		Play.Miss();
		Assert.True(Play.Until(() => Score != null && !Score.InTransition()));
		LevelBlock block = Play.Logic.blockActive;
		bool ad = false, saved = false;
		Play.Run("click ScreenScore.PlayContinue");
		// The ad screen and the saved screen follow each other, so each is recorded in a flag
		// while waiting for play to resume.
		Assert.True(Play.Until(() =>
		{
			ad |= Play.Find<ScreenAD>() != null;
			saved |= Play.Find<ScreenADEnd>() != null;
			return Play.State == "GamePlayState";
		}));
		Assert.True(ad && saved);
		Assert.Same(block, Play.Logic.blockActive);
		Assert.Equal(98, Play.Logic.rocketHits);
		Assert.Equal(98, PlayerPrefs.GetInt("SCORE_CURRENT"));
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void HouseAdCountsDownOpensLinksAndClosesToScore()
	{
		Play.Start();
		// With the AdColony zone unavailable, the test expects ScreenAD to be the ad shown.
		AdColony.MakeZoneUnavailableForTest();
		Play.StartLevel();
		// One below the gap between ads, so the miss below reaches the ad.
		Play.Logic.rocketAdLevel = Play.Logic.levelBetweenAd - 1;
		Play.Miss();
		Assert.True(Play.Until(() => Play.Find<ScreenAD>() != null));
		ScreenAD ad = Play.Find<ScreenAD>();
		Play.Run("wait 1");
		Assert.Equal("9", ad.txtCounter.text);
		Assert.Contains("[open url] market://", Play.Output(() => Play.Run("click ScreenAD.ClickAdPebble")));
		Assert.Contains("[open url] https://", Play.Output(() => Play.Run("click ScreenAD.ClickAdFirst")));
		// Closing one second into the countdown is expected to do nothing. After the remaining 9
		// seconds, closing leads to the score screen.
		Play.Run("click ScreenAD.CloseAds", "wait 1");
		Assert.Null(Score);
		Play.Run("wait 9", "click ScreenAD.CloseAds");
		Assert.True(Play.Until(() => Score != null, 5f));
	}

	[Fact]
	public void PauseShowsATipAndSilencesUntilBack()
	{
		Play.Start();
		Play.StartLevel();
		Play.Run("wait 1", "click ScreenHUD.ClickPause", "wait 1");
		ScreenPause pause = Play.Find<ScreenPause>();
		Assert.NotNull(pause);
		List<string> tips = new List<string>();
		// Collects the translations of pause_0 to pause_9; the tip on the pause screen must be one
		// of them.
		for (int i = 0; i < 10; i++)
			tips.Add(I2.Loc.LocalizationManager.GetTermTranslation("pause_" + i));
		Assert.Contains(pause.txtInfo.text, tips);
		// Sound is silenced while paused and restored to full volume after going back.
		Assert.Equal(0f, AudioListener.volume);
		Play.Run("back", "wait 1");
		Assert.Null(Play.Find<ScreenPause>());
		Assert.NotNull(Play.Find<ScreenHUD>());
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void NinetyNinthHitCompletesTheGame()
	{
		Play.Start();
		Play.AtHome();
		Play.Logic.rocketHits = 98;
		Play.StartLevel();
		string log = Play.Output(() =>
		{
			Play.TapWhenAimed();
			Assert.True(Play.Until(() => Play.State == "GameCompleteState"));
			Play.Run("wait 3");
		});
		Assert.NotNull(Play.Find<ScreenComplete>());
		Assert.Contains("[sound] gameWin", log);
		// Counts explosion sounds logged after the first gameWin: splitting text with five
		// occurrences yields six pieces, hence the minus one.
		Assert.Equal(5, log.Substring(log.IndexOf("gameWin")).Split("[sound] explosion").Length - 1);
		Assert.Equal(99, PlayerPrefs.GetInt("SCORE_TOP"));
		// Finishing the game switches master mode on, resets the current score to 0 and queues the
		// master_0 achievement.
		Assert.Equal(1, PlayerPrefs.GetInt("MASTERMODE"));
		Assert.Equal(0, PlayerPrefs.GetInt("SCORE_CURRENT"));
		Assert.Contains("master_0", PlayerPrefs.GetString("aclog"));
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void MasterScreenShowsRanksAndSwitchesTheMode()
	{
		Play.Start();
		PlayerPrefs.SetInt("MASTERINDEX", 2);
		Play.AtHome();
		Play.Run("click ScreenSideMenu.ClickMastermode", "wait 1");
		ScreenMaster master = Play.Find<ScreenMaster>();
		// With MASTERINDEX 2 saved, rocket 5 is expected at full alpha and rocket 6 dimmed to 0.4.
		Assert.Equal(1f, master.masterRockets[5].alpha);
		Assert.Equal(0.4f, master.masterRockets[6].alpha, 3);
		string log = Play.Output(() => Play.Run("click ScreenMaster.ClickSwapMode", "click ScreenMaster.ClickClose", "wait 2"));
		Assert.Equal(1, PlayerPrefs.GetInt("MASTERMODE"));
		Assert.Contains("reset complete", log);
		Play.AtHome();
		Assert.Null(Play.Find<ScreenMaster>());
		// 0.7 is the same speed LogicRuleTests expects in master mode after 45 saved hits.
		Assert.Equal(0.7f, Play.Logic.rocketMoveSpeedDefault, 3);
		Assert.Equal("g_home-arrow-2", Home.imgArrow.GetComponent<UISprite>().spriteName);
	}
}
