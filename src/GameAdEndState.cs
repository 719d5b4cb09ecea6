/*
 * Shows the post-ad screen on entry, and once that screen reports index 1 returns to
 * GameLevelBeginState, which reuses the block because GameAd set purchaseContinueGame.
 */
using UnityEngine;

public class GameAdEndState : GameBaseState
{
	public GameAdEndState(GameLogic pLogic) : base(pLogic)
	{}

	public override void Enter()
	{
		base.Enter();
		Debug.Log("GameAdEndState");
		logic.ShowADEnd();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Exit()
	{
		base.Exit();
	}

	public override IState Transition()
	{
		if (logic.screenADEnd.ScreenIndex() == 1) {
			return new GameLevelBeginState(logic);
		}
		else {
			return base.Transition();
		}
	}
}
