/// <summary>
/// Plays out a hit: Enter calls Hide(true) on every ClusterDot and starts a 0.5 timer, Update
/// advances it, and once it completes Transition goes straight to ClusterDestroyState without
/// passing through the disable state.
/// </summary>
public class ClusterHitState : ClusterBaseState
{
	private AnimationTimer timer;
	private bool isActive = true;
	
	public ClusterHitState(Cluster pStateReference) : base(pStateReference)
	{ 	}

	public override void Enter()
	{
		base.Enter();

		foreach(ClusterDot sprite in cluster.sprites) {
			sprite.Hide(true);
		}
		timer = new AnimationTimer(0.5f, 0f);
	}

	public override void Update()
	{
		base.Update();
		timer.Update();
		
		if(timer.isComplete) {
			isActive = false;
		}
	}
	
	public override IState Transition()
	{
		if(isActive) {
			return base.Transition();
		} else {
			return new ClusterDestroyState(cluster);
		}
	}
}
