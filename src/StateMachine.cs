/// <summary>
/// Holds the current state; after each Update the state's Transition may hand over to a new one.
/// </summary>
public class StateMachine
{
	public IState currentState;

	public void ChangeState(IState pState)
	{
		if(currentState != null)
		{
			currentState.Exit();
		}

		currentState = pState;

		if(currentState != null)
		{
			currentState.Enter();
		}
	}

	public void Update()
	{
		if(currentState == null)
		{
			return;
		}

		currentState.Update();

		IState next = currentState.Transition();

		if(next != null)
		{
			ChangeState(next);
		}
	}

	public void FixedUpdate()
	{
		if(currentState != null)
		{
			currentState.FixedUpdate();
		}
	}
}
