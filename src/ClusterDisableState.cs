/// <summary>
/// Hides a finished cluster before it is destroyed: Enter calls Hide on every ClusterDot in
/// cluster.sprites and starts a 0.5 timer, Update advances it and sets _transitionComplete once it
/// completes, and Transition then returns ClusterDestroyState.
/// </summary>
public class ClusterDisableState : ClusterBaseState
{
    private bool _transitionComplete;
    private AnimationTimer timer;

    public ClusterDisableState(Cluster pStateReference) 
        : base(pStateReference)
    { }

    public override void Enter()
    {
        base.Enter();

		foreach(ClusterDot sprite in cluster.sprites) {
			sprite.Hide();
		}
		timer = new AnimationTimer(0.5f, 0f);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();
		timer.Update();

		if(timer.isComplete) {
			_transitionComplete = true;
		}
    }

    public override IState Transition()
    {
        if (_transitionComplete)
            return new ClusterDestroyState(cluster);
        else
            return base.Transition();
    }
}
