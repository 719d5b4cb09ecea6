/*
 * Tests how the game states route the run, how a level block is chosen, how clusters spawn and
 * when the score screen lets a run continue. Each test starts from Home, which seeds prefs and a
 * hit count once boot is reached. It then either plays through the Play helpers or builds a state
 * object on the live GameLogic and calls Transition or SelectLevelBlock directly. The checks read
 * the shared GameLogic fields, the GameSettings.Instance flags and PlayerPrefs, so the seeded
 * values decide each route. Score-screen clicks come only after ScoreSettled, because a click made
 * during the screen's transition waits until it settles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rules of the game states, the block choice, the spawning and the score screen's continue.</summary>
public class StateRuleTests
{
	static GameLogic Logic { get { return Play.Logic; } }

	/// <summary>
	/// Casts the logic's score screen to ScreenScore; the tests rely on that type.
	/// </summary>
	static ScreenScore Score { get { return (ScreenScore)Logic.screenScore; } }

	/// <summary>
	/// First throws when no block has the name, which fails the test at once.
	/// </summary>
	static LevelBlock Block(string name) { return Logic.blockList.First(b => b.name == name); }

	/// <summary>A fresh game at the home screen, with saved prefs (Play.Start wipes earlier ones) and a hit count.</summary>
	static void Home(int hits = 0, int unlocked = 0, int master = 0, int scoreCurrent = 0)
	{
		Play.Start();
		PlayerPrefs.SetInt("UNLOCKED_AD", unlocked);
		PlayerPrefs.SetInt("MASTERMODE", master);
		PlayerPrefs.SetInt("SCORE_CURRENT", scoreCurrent);
		Assert.True(Play.Until(() => Play.State == "GameBootState"));
		// The hits are set only after boot is reached, so play starts from this count.
		Logic.rocketHits = hits;
	}

	/// <summary>Shoots past every cluster and waits for the score screen or the ad.</summary>
	static void Miss()
	{
		Play.Miss();
		// The && binds before ||, so either the ad state alone or game over with the score screen
		// active ends the wait.
		Assert.True(Play.Until(() => Play.State == "GameAd" || Play.State == "GameOverState" && Score.IsActive()), "the miss did not end the run");
	}

	static void ScoreSettled()
	{
		Assert.True(Play.Until(() => Score.IsActive() && !Score.InTransition()), "score screen did not settle");
	}

	[Theory]
	[InlineData(3, 0, false, 4)]
	[InlineData(4, 0, true, 5)]
	[InlineData(4, 1, false, 4)]
	public void FailedRunShowsTheAdEveryFifthTimeUnlessUnlocked(int adLevel, int unlocked, bool ad, int adLevelAfter)
	{
		// Traced rows: counter 3, not unlocked: it becomes 4, no ad. Counter 4: it becomes 5,
		// equal to levelBetweenAd, so the ad shows. Unlocked with 4: it stays 4, no ad.
		Home(unlocked: unlocked);
		Play.StartLevel();
		Logic.rocketAdLevel = adLevel;
		Miss();
		Play.Run("wait 0.05");
		Assert.Equal(5, Logic.levelBetweenAd);
		Assert.Equal(adLevelAfter, Logic.rocketAdLevel);
		Assert.Equal(ad ? "GameAd" : "GameOverState", Play.State);
	}

	[Theory]
	[InlineData("click ScreenScore.PlayRestart", 0, "GameRestartState")]
	[InlineData("click ScreenScore.PlayContinue", 1, "GameLevelBeginState")]
	[InlineData("click ScreenScore.PlayContinue", 0, "GameAd")]
	public void ScoreScreenIndexRoutesTheGameOverState(string click, int unlocked, string next)
	{
		// With 98 hits: restart sets the replay flag. Continue goes straight to the next level
		// when unlocked; otherwise it goes to the ad with the ad-continue and failed flags set.
		// The active block never changes.
		Home(98, unlocked);
		Play.StartLevel();
		LevelBlock block = Logic.blockActive;
		Miss();
		ScoreSettled();
		Play.Run(click);
		Assert.Equal(next, Play.State);
		Assert.Equal(next == "GameRestartState", GameSettings.Instance.GameReplay);
		Assert.Equal(next == "GameAd", GameSettings.Instance.GameAdContinue);
		Assert.Equal(next == "GameAd", Logic.failedGame);
		Assert.Same(block, Logic.blockActive);
	}

	[Fact]
	public void ScoreButtonWaitsForTheScreenToSettle()
	{
		Home();
		Play.StartLevel();
		Miss();
		// A click 0.2 s into the screen's transition leaves the game-over state in place; once the
		// transition ends, the click goes through and the game restarts.
		Play.Run("click ScreenScore.PlayRestart", "wait 0.2");
		Assert.True(Score.InTransition());
		Assert.Equal("GameOverState", Play.State);
		Assert.True(Play.Until(() => Play.State != "GameOverState"));
		Assert.False(Score.InTransition());
		Assert.Equal("GameRestartState", Play.State);
	}

	[Theory]
	[InlineData(99, false, "GameCompleteState")]
	[InlineData(99, true, "GameCompleteState")]
	[InlineData(10, true, "GameOverState")]
	[InlineData(10, false, "GameLevelBeginState")]
	public void LevelUpRoutesToCompleteGameOverOrNextLevel(int hits, bool failed, string next)
	{
		Home();
		Play.StartLevel();
		Logic.rocketHits = hits;
		Logic.failedGame = failed;
		IState state = null;
		// The state is built directly and Transition is called once. 99 hits complete the game
		// whether failed or not; at 10 hits a failed run ends and a clean one goes to the next
		// level, the only route that plays the success sound.
		string log = Play.Output(() => state = new GameLevelUpState(Logic).Transition());
		Assert.Equal(next, state.GetType().Name);
		Assert.Equal(next == "GameLevelBeginState", log.Contains("[sound] gameSuccess"));
	}

	[Theory]
	[InlineData(true, "GameAdEndState")]
	[InlineData(false, "GameLevelUpState")]
	public void AdEndsInTheSavedScreenOnlyForAContinue(bool adContinue, string next)
	{
		Home(30);
		Play.StartLevel();
		Miss();
		GameSettings.Instance.GameAdContinue = adContinue;
		GameAd ad = new GameAd(Logic);
		ad.Enter();
		IState state = null;
		// Transition is polled until the ad finishes. A continue puts the hits and the saved score
		// back to the block's levelMin; otherwise the 30 hits stay, the saved score is 0 and the
		// game is marked failed.
		Assert.True(Play.Until(() => (state = ad.Transition()) != null));
		Assert.Equal(next, state.GetType().Name);
		Assert.False(GameSettings.Instance.GameAdContinue);
		Assert.Equal(adContinue ? Logic.blockActive.levelMin : 30, Logic.rocketHits);
		Assert.Equal(adContinue ? Logic.blockActive.levelMin : 0, PlayerPrefs.GetInt("SCORE_CURRENT"));
		Assert.Equal(!adContinue, Logic.failedGame);
	}

	[Theory]
	[InlineData(0, "Block 1", "Block 2")]
	[InlineData(49, "Block 2", "Block 1,Block 3")]
	[InlineData(50, "Block 1", "Block 2,Block 3,Block 4")]
	public void SelectLevelBlockPrefersAnotherFittingBlock(int hits, string active, string fitting)
	{
		Home(hits);
		Logic.blockActive = Block(active);
		GameLevelBeginState state = new GameLevelBeginState(Logic);
		// Forty picks: the other blocks that come up are the fitting ones, and the active block at
		// most 10 times. Block 4 shows up at 50 hits but not at 49.
		List<string> picked = Enumerable.Range(0, 40).Select(i => state.SelectLevelBlock().name).ToList();
		Assert.Equal(fitting, string.Join(",", picked.Where(n => n != active).Distinct().OrderBy(n => n)));
		Assert.InRange(picked.Count(n => n == active), 0, 10);
	}

	[Fact]
	public void SelectLevelBlockReusesTheOnlyFittingBlock()
	{
		// At 98 hits only Block 5 fits, so it is reused and the log reports one valid block.
		Home(98);
		Logic.blockActive = Block("Block 5");
		LevelBlock picked = null;
		string log = Play.Output(() => picked = new GameLevelBeginState(Logic).SelectLevelBlock());
		Assert.Same(Block("Block 5"), picked);
		Assert.Contains("Could not find level:: rocketHits: 98 - valids: 1", log);
	}

	[Fact]
	public void ClustersAreTrimmedToTheHitsLeft()
	{
		Home();
		Logic.rocketLimit = 2;
		Play.StartLevel();
		Assert.Equal(4, Logic.blockActive.GetComponentsInChildren<ClusterSpawnPoint>().Length);
		// From 0 hits with a limit of 2, a block with 4 spawn points spawns only 2 clusters.
		Assert.Equal(2, Logic.clusterList.Count);
	}

	[Fact]
	public void SpawnPointsOfABlockOfAnySizeAreShuffled()
	{
		Home();
		LevelBlock block = Block("Block 1");
		// Thirteen extra spawn points give the block an odd size. With the hits at the limit there
		// are none left, so no cluster may spawn. Running the coroutine 300 times by MoveNext
		// shuffles the points each time, in the same frame.
		for (int i = 0; i < 13; i++)
			new GameObject("Spawn extra " + i).AddComponent<ClusterSpawnPoint>().transform.parent = block.transform;
		Logic.rocketHits = Logic.rocketLimit;
		block.gameObject.SetActive(true);
		BlocksCreator creator = Play.Find<BlocksCreator>();
		for (int run = 0; run < 300; run++)
		{
			IEnumerator spawn = creator.SpawnClusters(block);
			while (spawn.MoveNext()) { }
		}
		Assert.Empty(Logic.clusterList);
	}

	[Theory]
	[InlineData(0, 0, "", true)]
	[InlineData(98, 0, "", false)]
	[InlineData(0, 1, "", false)]
	[InlineData(0, 0, "no hits", false)]
	[InlineData(0, 0, "not failed", false)]
	public void ContinueNeedsAFailedNormalRunAboveTheSavedScore(int scoreCurrent, int master, string change, bool continues)
	{
		// Only the first row continues: a failed normal run whose 98 hits are above the saved
		// score of 0. A saved 98, master mode, hits zeroed or the failed flag cleared each block
		// the continue.
		Home(98, master: master, scoreCurrent: scoreCurrent);
		Play.StartLevel();
		Assert.Equal("Block 5", Logic.blockActive.name);
		Miss();
		if (change == "no hits")
			Logic.rocketHits = 0;
		if (change == "not failed")
			Logic.failedGame = false;
		ScoreSettled();
		Play.Run("click ScreenScore.PlayContinue");
		Assert.Equal(continues ? "GameAd" : "GameOverState", Play.State);
	}

	[Fact]
	public void ContinueSavesTheBlockStartSoTheSameBlockCannotContinueAgain()
	{
		Home(98, unlocked: 1);
		Play.StartLevel();
		Miss();
		ScoreSettled();
		Play.Run("click ScreenScore.PlayContinue");
		// The continue saves 98, the block's start, so a second failure on the same block is no
		// longer above the saved score and the click stays in game over on screen index 0.
		Assert.Equal(98, PlayerPrefs.GetInt("SCORE_CURRENT"));
		Assert.True(Play.Until(() => Play.State == "GamePlayState"));
		Miss();
		ScoreSettled();
		Play.Run("click ScreenScore.PlayContinue", "wait 0.5");
		Assert.Equal("GameOverState", Play.State);
		Assert.Equal(0, Score.ScreenIndex());
	}

	[Fact]
	public void DoubleRocketSendsTwoWaitingChildrenOppositeWaysFromItsPlace()
	{
		Play.Start(setup: logic => logic.rocketDebugLevel = 3);
		// Debug level 3 is played by tapping aimed rockets until an aimed multiple rocket is
		// active; its four waiting children are recorded before the tap.
		Assert.True(Play.Until(() =>
		{
			if (Logic.activeRocket is RocketMultiple && Play.Aimed())
				return true;
			if (Play.Aimed())
				Play.Run("tap");
			return false;
		}, 30f));
		Rocket parent = (Rocket)Logic.activeRocket;
		Vector3 from = parent.transform.position;
		List<Rocket> waiting = Logic.rocketList.OfType<Rocket>().Where(r => r.isChild && !r.isReleased).ToList();
		Play.Run("tap");
		List<Rocket> released = waiting.Where(r => r.isReleased).ToList();
		Assert.Equal(4, waiting.Count);
		Assert.Equal(2, released.Count);
		// Two children are released with forward directions that point opposite ways (dot product
		// -1, to 2 decimals), and each starts within 0.1 of where the parent stood.
		Assert.Equal(-1f, Vector3.Dot(-released[0].transform.right, -released[1].transform.right), 2);
		Assert.All(released, r => Assert.True((r.transform.position - from).magnitude < 0.1f));
	}
}
