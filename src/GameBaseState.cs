/// <summary>
/// Shared base for game flow states holding GameLogic; Exit nulls it, so callbacks that outlive the
/// state find no logic.
/// </summary>
public class GameBaseState : AbstractState, IState
{
    protected GameLogic logic;

    public GameBaseState(GameLogic pLogic)
    {
        logic = pLogic;
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        logic = null;
        base.Exit();
    }
}
