/// <summary>
/// Terminal cluster state: it adds nothing to Enter and overrides no Transition.
/// </summary>
public class ClusterDestroyState : ClusterBaseState
{
    public ClusterDestroyState(Cluster pStateReference)
        : base(pStateReference)
    { }

    public override void Enter()
    {
        base.Enter();
    }
}
