/*
 * Resets a run before booting again: Enter hides the HUD and any open score screen, reloads
 * rocketHits from SCORE_CURRENT or zeroes it in master mode (IAPDebugModeMaster forces the reload,
 * debug mode keeps it), and clears fail and continue flags; Transition waits for the score screen
 * to close.
 */
using UnityEngine;

public class GameRestartState : GameBaseState
{
	public GameRestartState(GameLogic pLogic) : base(pLogic)
	{}

	public override void Enter()
	{
		base.Enter();
		logic.HideHUD();
		if(logic.screenScore.IsActive ()){
			logic.HideScore();
		}
		if(GameSettings.Instance.IsDebugMode) {
			UnityEngine.Debug.Log("DEBUG MODE");
		} else {
			if (GameSettings.IAPDebugModeMaster || PlayerPrefs.GetInt("MASTERMODE") == 0) {
				logic.rocketHits = PlayerPrefs.GetInt("SCORE_CURRENT", 0);
			} else {
				logic.rocketHits = 0;
			}
		}
		logic.failedGame = false;
		logic.purchaseContinueGame = false;
	}

	public override IState Transition()
	{
		if(logic.screenScore.OutTransition() || logic.screenScore.IsActive()) {
			return base.Transition();
		}
		return new GameBootState(logic);
	}
}
