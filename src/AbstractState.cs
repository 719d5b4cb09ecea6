/// <summary>
/// Empty base for states; subclasses override only what they need. Transition returns null, so a
/// state stays current until an override says otherwise.
/// </summary>
public abstract class AbstractState : IState
{
	public virtual void Enter()
	{
	}

	public virtual void Exit()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual IState Transition()
	{
		return null;
	}
}
