/// <summary>
/// Holds a new cluster inactive before it appears: Enter disables its Collider2D, if it has one,
/// and starts a timer set to cluster.delay, which Update advances only once cluster.isInitialized
/// is true; when the timer completes, Transition returns ClusterEnableState.
/// </summary>
public class ClusterBootState : ClusterBaseState
{
    private AnimationTimer _timer;

    public ClusterBootState(Cluster pStateReference) : base(pStateReference) { }

    public override void Enter()
    {
        base.Enter();

        if (cluster.GetComponent<UnityEngine.Collider2D>())
            cluster.GetComponent<UnityEngine.Collider2D>().enabled = false;
        _timer = new AnimationTimer(cluster.delay, 0f);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        if (_timer.isComplete)
            return;

        if (cluster.isInitialized)
            _timer.Update();
    }

    public override IState Transition()
    {
        if (_timer.isComplete)
            return new ClusterEnableState(cluster);

        return base.Transition();
    }
}
