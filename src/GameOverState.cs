/*
 * Handles the end of a run: Enter either schedules an ad or shows the score screen, and Transition
 * reads that screen's index to replay (1), continue (2), restart without replay (3) or continue
 * through an ad (4).
 */
using UnityEngine;

public class GameOverState : GameBaseState
{
    private bool showAdNow = false;

    public GameOverState(GameLogic pLogic)
        : base(pLogic)
    { }

    public override void Enter()
    {
        base.Enter();

        // Only failed runs without the unlock advance the ad counter; with levelBetweenAd 3,
        // counts 3, 6 and so on set showAdNow (when adBetweenLevels is on) instead of showing the
        // score.
        if (logic.failedGame && !PurchaseLogic.Instance.HasUnlocked) {
            logic.rocketAdLevel++;
            int index = logic.rocketAdLevel % logic.levelBetweenAd;
            if (index == 0 && GameSettings.adBetweenLevels) {
                showAdNow = true;
            }
            else logic.ShowScore();
            Debug.Log("Show ad level: " + logic.rocketAdLevel + ", between: " + logic.levelBetweenAd + ", index: " + index + ", showAdNow: " + showAdNow);
        }
		else {
            logic.ShowScore();
		}
    }

    public override IState Transition()
    {
        // Checked first, so a scheduled ad goes to GameAd without the score screen ever being
        // shown.
        if (showAdNow) {
            return new GameAd(logic);
        }
        
        // The index is read only once the score screen is neither entering nor leaving.
        if (logic.screenScore.OutTransition() || logic.screenScore.InTransition())
            return base.Transition();
        
        if(logic.screenScore.ScreenIndex() == 1) {
            GameSettings.Instance.GameReplay = true;
            return new GameRestartState(logic);
        } 
        
        if(logic.screenScore.ScreenIndex() == 2) {
            logic.failedGame = false;
            logic.purchaseContinueGame = true;
            return new GameLevelBeginState(logic);
        } 
        
        if(logic.screenScore.ScreenIndex() == 3) {
            GameSettings.Instance.GameReplay = false;
            return new GameRestartState(logic);
        } 
        
        // With adWhenSave the score is hidden and GameAdContinue set so GameAd resumes the level
        // after the ad; otherwise it continues directly, as index 2 does.
        if(logic.screenScore.ScreenIndex() == 4) {
			if (GameSettings.adWhenSave) {
				logic.HideScore();
				GameSettings.Instance.GameAdContinue = true;
				return new GameAd(logic);
            } else {
                logic.failedGame = false;
                logic.purchaseContinueGame = true;
                return new GameLevelBeginState(logic);
            }
        } 
        
        return base.Transition();
    }
}
