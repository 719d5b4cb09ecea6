/*
 * Starts a session: outside debug and replay it shows the home screen and then polls its index,
 * hiding it at index 1 and beginning a level at index 2; replay and debug skip the home screen and
 * begin the level at once.
 */
using UnityEngine;

public class GameBootState : GameBaseState
{
    public GameBootState(GameLogic pLogic)
        : base(pLogic)
    { }

    public override void Enter()
    {
        base.Enter();

		if(GameSettings.Instance.IsDebugMode || GameSettings.Instance.GameReplay) {

		} else {
	        logic.ShowHomeScreen();
        }

    }

    public override IState Transition()
    {
        // Debug mode never showed the home screen (it is inactive), so there is nothing to hide.
        if (GameSettings.Instance.GameReplay || GameSettings.Instance.IsDebugMode) {
            return new GameLevelBeginState(logic);
        }

        if (logic.screenHome.ScreenIndex() == 1 || GameSettings.Instance.IsDebugMode) {
            // Hides the screen only while it is not already transitioning out, and stays in this
            // state for that frame.
            if (!logic.screenHome.OutTransition()) {
                logic.HideHomeScreen();
                return base.Transition();
            }
        }

		if (logic.screenHome.ScreenIndex() == 2) {
            return new GameLevelBeginState(logic);
		}

        return base.Transition();
    }
}
