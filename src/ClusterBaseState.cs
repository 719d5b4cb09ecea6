/// <summary>
/// Shared base for cluster states; keeps the Cluster given at construction for every subclass to
/// read and change.
/// </summary>
public class ClusterBaseState : AbstractState, IState
{
    protected Cluster cluster;

    public ClusterBaseState(Cluster pStateReference)
    {
        cluster = pStateReference;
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
