/*
 * Runs an ad break once the HUD is out of the way, then waits for the ad screen to report index 1:
 * a pending continue restores the block's starting score and goes to GameAdEndState, otherwise
 * play moves to GameLevelUpState.
 */
using UnityEngine;

public class GameAd : GameBaseState
{
	private AnimationTimer timer;
	private bool hasOpenAd;

	public GameAd(GameLogic pLogic) : base(pLogic)
	{}

	public override void Enter()
	{
		Debug.Log("ad state enter");
		base.Enter();
		hasOpenAd = false;
		logic.HideHUD();
	}

	public override IState Transition()
	{
		// The ad opens as soon as the HUD is not transitioning out or is inactive, and hasOpenAd
		// stops later frames from opening it again.
		if (!logic.screenHUD.OutTransition() || !logic.screenHUD.gameObject.activeInHierarchy) {
			if (!hasOpenAd) {
				hasOpenAd = true;
				logic.ShowAD();
			}
		}

		if (hasOpenAd) {
			if (logic.screenAD.ScreenIndex() == 1) {
				if (GameSettings.Instance.GameAdContinue) {
					GameSettings.Instance.GameAdContinue = false;
					logic.rocketHits = logic.blockActive.levelMin;
					if (GameSettings.IAPDebugModeMaster || PlayerPrefs.GetInt("MASTERMODE", 0) == 0) {
						PlayerPrefs.SetInt("SCORE_CURRENT", logic.blockActive.levelMin);
					}
					logic.failedGame = false;
					logic.purchaseContinueGame = true;
					return new GameAdEndState(logic);
				}
				else {
					return new GameLevelUpState(logic);
				}
			}
		}

		return base.Transition();
	}
}
