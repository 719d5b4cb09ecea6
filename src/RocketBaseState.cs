/// <summary>
/// Shared base for rocket states; keeps the Rocket given at construction for every subclass.
/// </summary>
public class RocketBaseState : AbstractState, IState
{
    protected Rocket rocket;

    public RocketBaseState(Rocket pStateReference)
    {
        rocket = pStateReference;
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
    }
}
