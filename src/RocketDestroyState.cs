/// <summary>
/// Final rocket state: Enter sets isFinished and deactivates the rocket's GameObject.
/// </summary>
public class RocketDestroyState : RocketBaseState
{
    public RocketDestroyState(Rocket pStateReference)
        : base(pStateReference)
    { }

    public override void Enter()
    {
        base.Enter();
        rocket.isFinished = true;
        rocket.gameObject.SetActive(false);
    }
}
