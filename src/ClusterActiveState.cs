/// <summary>
/// Idle state for a live cluster: each Transition checks isHit first, moving to ClusterHitState,
/// then isFinished, moving to ClusterDisableState, and otherwise defers to the base transition.
/// </summary>
public class ClusterActiveState : ClusterBaseState
{
    public ClusterActiveState(Cluster pStateReference)
        : base(pStateReference)
    { }

    public override void Enter()
    {
        base.Enter();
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
        if (cluster.isHit)
            return new ClusterHitState(cluster);

        if (cluster.isFinished)
            return new ClusterDisableState(cluster);

        return base.Transition();
    }
}
