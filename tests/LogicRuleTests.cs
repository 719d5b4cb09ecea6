using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>Rules of the service logic classes and the small utilities.</summary>
public class LogicRuleTests
{
	/// <summary>
	/// Assertions compare against the translated text, so they keep working whatever the current
	/// wording is.
	/// </summary>
	static string T(string term) { return I2.Loc.LocalizationManager.GetTermTranslation(term); }

	/// <summary>
	/// Escaping makes characters such as '.' or '(' in the part match literally; matches do not
	/// overlap.
	/// </summary>
	static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

	/// <summary>A Facebook answer the stand-in never gives: cancelled or with an empty body.</summary>
	class GivenResult : IGraphResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
	}

	/// <summary>Logged in to Facebook with a posted score, and the scoreboard loaded.</summary>
	static void LoggedInWithScore(int score)
	{
		Play.Start();
		// Posting while logged out is expected to log in first and then post (see
		// RequestMadeLoggedOutIsReplayedAfterLogin), so this also logs the player in.
		SocialLogic.Instance.PostScore(score);
		Play.Run("wait 1");
		SocialLogic.Instance.LoadScore();
		Assert.True(Play.Until(() => SocialLogic.Instance.HasLoadedScore, 2f));
		Assert.True(SocialLogic.Instance.IsUserLoggedIn);
	}

	/// <summary>
	/// Runs Round(seconds / FrameTime) frames, each a 0.016 s host wait followed by one timer
	/// Update. If FrameTime were 0.016, 0.5 s would give Round(31.25) = 31 frames.
	/// </summary>
	static void Tick(AnimationTimer timer, float seconds)
	{
		for (int i = 0; i < Mathf.Round(seconds / GameHost.FrameTime); i++)
		{
			GameHost.Run("wait 0.016");
			timer.Update();
		}
	}

	[Fact]
	public void FriendWhoGotAheadAgainCanBePushedAgain()
	{
		LoggedInWithScore(5);
		// Per-friend PlayerPrefs: the friend's last known score and a pushed flag. Beating 5 with
		// 12 must push once and store 12, while 13 right after must not push again.
		PlayerPrefs.SetInt("100000000000002", 5);
		PlayerPrefs.SetInt("100000000000002:pushed", 1);
		string beaten = Play.Output(() => FriendBeatLogic.Instance.UpdateMyPosition(12));
		string again = Play.Output(() => FriendBeatLogic.Instance.UpdateMyPosition(13));
		Assert.Equal(1, Count(beaten, "push to friend"));
		Assert.Contains("\"score\":12", beaten);
		Assert.Equal(0, Count(again, "push to friend"));
		Assert.Equal(12, PlayerPrefs.GetInt("100000000000002"));
	}

	/// <summary>
	/// Logged out, both the Game Center and Facebook entries stay queued. Logged in, only the Game
	/// Center entry stays and the Facebook post is sent.
	/// </summary>
	[Theory]
	[InlineData(false, ";gc,master_2;fb,2", false)]
	[InlineData(true, ";gc,master_2", true)]
	public void AchievementQueuesOnlyWhatCannotBeSentNow(bool loggedIn, string queued, bool posted)
	{
		Play.Start();
		if (loggedIn)
		{
			SocialLogic.Instance.Login();
			Assert.True(Play.Until(() => SocialLogic.Instance.IsUserLoggedIn, 2f));
		}
		string log = Play.Output(() =>
		{
			AchievementLogic.Instance.reportAchievement(2, "master_2");
			Play.Run("wait 0.5");
		});
		Assert.Equal(queued, PlayerPrefs.GetString("aclog"));
		Assert.Equal(posted, log.Contains("post achievement 2"));
	}

	[Fact]
	public void RestoreUnlocksAnUnlockBoughtBefore()
	{
		Play.Start();
		// Null means the event never fired, which a plain bool could not tell apart from false.
		bool? update = null;
		PurchaseLogic.storeUnlockUpdateEvent += ok => update = ok;
		Prime31.GoogleIAB.MarkBoughtForTest("unlockad");
		string log = Play.Output(() =>
		{
			PurchaseLogic.Instance.RestorePurchases();
			Play.Run("wait 0.5");
		});
		Assert.True(PurchaseLogic.Instance.HasUnlocked);
		Assert.True(update);
		Assert.Contains(T("purchase_success_ads"), log);
	}

	[Fact]
	public void PurchaseRunsOneAtATimeAndAgainOnceEnded()
	{
		Play.Start();
		string log = Play.Output(() =>
		{
			// Two purchases and a restore in a row must produce just one alert, the no-payments
			// error, so the later calls are turned away while the first runs.
			PurchaseLogic.Instance.PurchaseUnlockAds();
			PurchaseLogic.Instance.PurchaseUnlockAds();
			PurchaseLogic.Instance.RestorePurchases();
			Play.Run("wait 0.5");
		});
		Assert.Equal(1, Count(log, "Alert: "));
		Assert.Contains(T("purchase_error_nopayments"), log);
		log = Play.Output(() =>
		{
			// Once the purchase has ended, a restore runs again and reports nothing to restore.
			PurchaseLogic.Instance.RestorePurchases();
			Play.Run("wait 0.5");
		});
		Assert.Contains(T("purchase_error_norestore"), log);
		Assert.False(PurchaseLogic.Instance.HasUnlocked);
	}

	/// <summary>
	/// Rows are an error text, a cancelled result and an empty raw body. Each logs out, but only
	/// the cancelled one shows no alert.
	/// </summary>
	[Theory]
	[InlineData("An error", false, "{}", true)]
	[InlineData(null, true, "{}", false)]
	[InlineData(null, false, "", true)]
	public void BadFacebookResultLogsOutAndAlertsUnlessCancelled(string error, bool cancelled, string raw, bool alert)
	{
		LoggedInWithScore(5);
		List<bool> logins = new List<bool>();
		SocialLogic.facebookLogin += ok => logins.Add(ok);
		GivenResult result = new GivenResult { Error = error, Cancelled = cancelled, RawResult = raw, ResultDictionary = new Dictionary<string, object>() };
		// GetMethod returns null if the private name or binding flags stop matching, and Invoke
		// would then throw.
		MethodInfo handle = typeof(SocialLogic).GetMethod("LoadScoreHandleResult", BindingFlags.NonPublic | BindingFlags.Instance);
		string log = Play.Output(() => handle.Invoke(SocialLogic.Instance, new object[] { result }));
		Assert.False(SocialLogic.Instance.IsUserLoggedIn);
		// The login event must fire at least once, and never with true.
		Assert.DoesNotContain(true, logins);
		Assert.NotEmpty(logins);
		Assert.Equal(alert, log.Contains(T("social_error_generic")));
	}

	[Theory]
	[InlineData("post", "post score: 55, shall we post. True")]
	[InlineData("achievement", "post achievement 3")]
	public void RequestMadeLoggedOutIsReplayedAfterLogin(string request, string sent)
	{
		Play.Start();
		Assert.False(SocialLogic.Instance.IsUserLoggedIn);
		string log = Play.Output(() =>
		{
			if (request == "post")
				SocialLogic.Instance.PostScore(55);
			else
				SocialLogic.Instance.PostAchievement(3);
			Play.Run("wait 1");
		});
		// Exactly one occurrence: the request made while logged out is sent once after the login
		// and never twice.
		Assert.Equal(1, Count(log, sent));
		Assert.DoesNotContain(T("social_error_permission"), log);
		Assert.True(SocialLogic.Instance.IsUserLoggedIn);
	}

	[Theory]
	[InlineData("login")]
	[InlineData("achievement")]
	[InlineData("lower score")]
	public void FinishedRequestLetsTheNextOneRun(string request)
	{
		LoggedInWithScore(30);
		bool? posted = null;
		SocialLogic.facebookPostUpdate += ok => posted = ok;
		if (request == "login")
			SocialLogic.Instance.Login();
		else if (request == "achievement")
			SocialLogic.Instance.PostAchievement(1);
		else
			SocialLogic.Instance.PostScore(20);
		Play.Run("wait 0.5");
		bool loaded = false;
		// Subscribed after the first request's wait, so only the LoadScore below can set the flag.
		SocialLogic.scoreListUpdate += list => loaded = true;
		SocialLogic.Instance.LoadScore();
		Play.Run("wait 0.5");
		Assert.True(loaded);
		// Only the lower-score post raises facebookPostUpdate (with true); login and achievement
		// leave it unraised.
		Assert.Equal(request == "lower score" ? true : (bool?)null, posted);
	}

	/// <summary>
	/// The player's own score is 30. The 13..39 row expects no friends at all, and the best friend
	/// is the name given in the last column.
	/// </summary>
	[Theory]
	[InlineData(12, 40, "Anna Berg,Erik Lund", "Erik Lund")]
	[InlineData(13, 39, "", null)]
	[InlineData(0, 2000, "Anna Berg,Erik Lund,Sara Holm", "Sara Holm")]
	public void LeaderboardFriendsInRangeLeaveOutThePlayer(int min, int max, string friends, string best)
	{
		LoggedInWithScore(30);
		// Names are sorted before joining, so the order the list returns them in does not matter.
		Assert.Equal(friends, string.Join(",", LeadboardList.Instance.GetFriends(min, max).Select(f => f.username).OrderBy(n => n)));
		SocialLogicHighscoreItem friend = LeadboardList.Instance.GetFriend(min, max);
		Assert.Equal(best, friend == null ? null : friend.username);
	}

	[Fact]
	public void TimerDelayLengthensTheRun()
	{
		Play.Start();
		AnimationTimer timer = new AnimationTimer(0.8f, 0.2f);
		Assert.False(timer.isStarted);
		Tick(timer, 0.5f);
		// Precision 1 rounds both values to one decimal; after 1.1 s in all the timer is complete
		// with time 0.8.
		Assert.Equal(0.5f, timer.progress, 1);
		Assert.False(timer.isComplete);
		Tick(timer, 0.6f);
		Assert.True(timer.isComplete);
		Assert.Equal(0.8f, timer.time, 3);
	}

	[Fact]
	public void TimerResetStaysCompleteUntilTheNextUpdate()
	{
		Play.Start();
		AnimationTimer timer = new AnimationTimer(0.5f);
		Tick(timer, 0.6f);
		// Reset right after completion leaves isComplete set until the next Update. Then 0.1 s of
		// a 0.5 s run gives progress 0.2.
		timer.Reset();
		Assert.True(timer.isComplete);
		Tick(timer, 0.1f);
		Assert.False(timer.isComplete);
		Assert.Equal(0.2f, timer.progress, 1);
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void TimerStopCompletesOnTheNextUpdateOnlyWhenAsked(bool setIsComplete, bool complete)
	{
		Play.Start();
		AnimationTimer timer = new AnimationTimer(10f);
		Tick(timer, 0.1f);
		// Stop does not change isComplete at once; the next update sets it only when Stop was
		// asked to.
		timer.Stop(setIsComplete);
		Assert.False(timer.isComplete);
		Tick(timer, 0.02f);
		Assert.Equal(complete, timer.isComplete);
	}

	[Theory]
	[InlineData(19, 0)]
	[InlineData(20, 1)]
	[InlineData(80, 4)]
	[InlineData(200, 4)]
	public void MasterRankIsOnePerTwentyHitsUpToFour(int hits, int rank)
	{
		Assert.Equal(rank, MasterIndexUtil.GetIndex(hits));
	}

	[Theory]
	[InlineData(0, 99, 1f)]
	[InlineData(1, -1, 0.9f)]
	[InlineData(1, 45, 0.7f)]
	[InlineData(1, 99, 0.5f)]
	public void GameSpeedSlowsWithTheSavedRankInMasterModeOnly(int master, int hits, float speed)
	{
		// Clearing first keeps a rank saved by another test out. The -1 row skips SetIndex, so
		// master mode runs with no saved rank.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("MASTERMODE", master);
		if (hits >= 0)
			MasterIndexUtil.SetIndex(hits);
		Assert.Equal(speed, MasterIndexUtil.GameSpeed(), 3);
	}

	[Theory]
	[InlineData(19, 5)]
	[InlineData(20, 3)]
	public void AdComesEveryThirdRunOnceTheTopScoreReachesTwenty(int top, int between)
	{
		Play.Start();
		PlayerPrefs.SetInt("SCORE_TOP", top);
		HelperUtil.UpdateAdIndex();
		Assert.Equal(between, Play.Logic.levelBetweenAd);
	}

	[Fact]
	public void PoolHandsOutFreeCopiesPlacedUnderTheParent()
	{
		Play.Start();
		// Empties the pool and warms one copy, so the object count taken next already includes it
		// and the first fetch must create nothing.
		ResourcePool.Destroy();
		ResourcePool.Warmup("Rocket Trail", 1);
		int objects = Engine.Objects.Count();
		Transform parent = Play.Logic.blockList[0].transform;
		Vector3 at = new Vector3(0.3f, -0.2f, 0f);
		GameObject first = ResourcePool.Fetch("Rocket Trail", at, Quaternion.identity, parent);
		Assert.Equal(objects, Engine.Objects.Count());
		Assert.True(first.activeSelf);
		Assert.Same(parent, first.transform.parent);
		// The fetched copy is placed at the given world position under the parent, within 1e-4.
		Assert.True((first.transform.position - at).magnitude < 1e-4f);
		GameObject second = ResourcePool.Fetch("Rocket Trail", Vector3.zero, Quaternion.identity);
		Assert.NotSame(first, second);
		// A returned copy is deactivated and is the next one handed out.
		ResourcePool.ReturnManually(first);
		Assert.False(first.activeSelf);
		Assert.Same(first, ResourcePool.Fetch("Rocket Trail", Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void PoolDestroyForgetsEveryCopy()
	{
		Play.Start();
		GameObject copy = ResourcePool.Fetch("Rocket Trail", Vector3.zero, Quaternion.identity);
		ResourcePool.Destroy();
		// One frame after Destroy the old copy is expected to compare equal to null, and the next
		// fetch must build a new object.
		Play.Run("wait 0.016");
		Assert.True(copy == null);
		GameObject fresh = ResourcePool.Fetch("Rocket Trail", Vector3.zero, Quaternion.identity);
		Assert.True(fresh != null && fresh != copy);
	}
}
