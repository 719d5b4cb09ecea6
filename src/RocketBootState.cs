/// <summary>
/// Holds a new rocket hidden before it appears: Enter disables its colliders and scales it to zero,
/// then starts a timer set to rocket.delay that advances only after rocket.isInitialized; child
/// rockets skip the wait, and either way the state moves on to RocketEnableState.
/// </summary>
public class RocketBootState : RocketBaseState
{
    private AnimationTimer _timer;
	/* Child need to be forced to boot state complete */
    private bool forceComplete;

    public RocketBootState(Rocket pStateReference)
        : base(pStateReference)
    { }

    public override void Enter()
    {
        rocket.SetColliders(false);
        rocket.transform.localScale = UnityEngine.Vector3.zero;

        if(rocket.isChild)
            forceComplete = true;
        
        _timer = new AnimationTimer(rocket.delay, 0f);
    }

    public override void Update()
    {
        if (_timer.isComplete)
            return;

        if (rocket.isInitialized)
            _timer.Update();
    }

    public override IState Transition()
    {
        if (_timer.isComplete || forceComplete)
            return new RocketEnableState(rocket);
        else
            return base.Transition();
    }
}
