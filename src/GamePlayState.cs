/*
 * Runs active play: Enter binds success and failure callbacks to every rocket and activates
 * rockets, the callbacks update counters and flags, and Update and Transition act on those flags,
 * ending the level on full success or on any failure.
 */
using GameAnalyticsSDK;

public class GamePlayState : GameBaseState
{
    /// <summary>
    /// rocketHits counts this level's successes, RocketMultiple included, while logic.rocketHits is
    /// the running score, which skips them.
    /// </summary>
    private int rocketItems, rocketHits;
    private bool hasHitRocket, hasSuccessLevel;

    public GamePlayState(GameLogic pLogic)
        : base(pLogic)
    { }

    public override void Enter()
    {
        base.Enter();

        foreach (Rocket rocket in logic.rocketList) {
            rocket.OnSuccess = OnRocketSuccess;
            rocket.OnFailed = OnRocketFailed;
        }
        rocketItems = logic.rocketList.Count;
        logic.SetActiveRocket(true);
    }

    private void OnRocketSuccess(Rocket rocket)
    {
        rocketHits++;

        // Ignore if rocket is multiple rocket
        if (rocket is RocketMultiple) {
            return;
        }

        if (!logic) {
            UnityEngine.Debug.LogError("logic no longer exists");
            return;
        }

        logic.rocketHits++;

        FriendBeatLogic.Instance.UpdateMyPosition(logic.rocketHits);
        UnityEngine.Debug.Log("hit rocket. " + logic.rocketHits);
        GameAnalytics.NewDesignEvent("Rockets:Hits", logic.rocketHits);
        hasHitRocket = true;

		// Reached only for non-RocketMultiple successes: with 3 rockets, the success that brings
		// the count to 3 sets hasSuccessLevel, and earlier ones call SetActiveRocket(false).
		if(rocketHits == rocketItems) {
			hasSuccessLevel = true;
		} else {
			logic.SetActiveRocket(false);
		}
    }
    private void OnRocketFailed(Rocket rocket) {
        if (rocket != null && logic != null)
        {
            SoundEffectPlayer.Instance.PlayWithCooldown(1.5f, PrefabAudioManager.Instance.gameFail, SoundEffectChannels.GameFail, 0.3f);
            logic.failedGame = true;
        }
    }

    public override void Update()
    {
        base.Update();

        // The HUD refreshes on the next Update after a hit rather than inside the callback.
        if(hasHitRocket) {
            hasHitRocket = false;
            logic.UpdateHUD();
        }
    }

    public override IState Transition()
    {
		if(hasSuccessLevel || logic.failedGame) {
			return new GameLevelEndState(logic);
		}
        return base.Transition();
    }
}
