/// <summary>
/// Ends a level by hiding the active block and blocking HUD clicks; debug mode restarts, otherwise
/// it goes to GameLevelUpState once the game is complete or the block has finished transitioning
/// out.
/// </summary>
public class GameLevelEndState : GameBaseState
{
	public GameLevelEndState(GameLogic pLogic) : base(pLogic)
	{
	}

	public override void Enter()
	{
		base.Enter();

		logic.blockActive.Hide();
		logic.screenHUD.BlockClick(true);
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
		if(GameSettings.Instance.IsDebugMode) {
			return new GameRestartState(logic);
		}
		if (logic.CheckGameComplete()) {
			return new GameLevelUpState(logic);
		}

		else if (!logic.blockActive.outTransition) {
			return new GameLevelUpState(logic);
		}
		return base.Transition();
	}
}
