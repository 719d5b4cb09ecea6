/// <summary>
/// Makes a booted cluster visible and hittable in one step: Enter re-enables its Collider2D, if
/// present, and calls Show on each ClusterDot, then marks the transition complete, so the first
/// Transition after Enter returns ClusterActiveState.
/// </summary>
public class ClusterEnableState : ClusterBaseState
{
    private bool _transitionComplete;

    public ClusterEnableState(Cluster pStateReference)
        : base(pStateReference)
    { }

    public override void Enter()
    {
        base.Enter();

		if (cluster.GetComponent<UnityEngine.Collider2D>())
			cluster.GetComponent<UnityEngine.Collider2D>().enabled = true;

		foreach(ClusterDot sprite in cluster.sprites) {
			sprite.Show();
		}
		_transitionComplete = true;
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();
    }

    public override IState Transition()
    {
        if (_transitionComplete)
            return new ClusterActiveState(cluster);
        else
            return base.Transition();
    }
}
