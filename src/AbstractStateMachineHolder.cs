using UnityEngine;

/// <summary>
/// A component that owns a state machine and drives it once per frame; statemachine stays null
/// until the subclass creates it.
/// </summary>
public abstract class AbstractStateMachineHolder : MonoBehaviour
{
	protected StateMachine statemachine;

	public virtual void Update()
	{
		if(statemachine != null)
		{
			statemachine.Update();
		}
	}
}
