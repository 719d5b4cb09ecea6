/// <summary>
/// A state of a StateMachine: Enter and Exit frame its time as current state, Update and
/// FixedUpdate run each frame, and Transition names the next state (null: stay).
/// </summary>
public interface IState
{
	void Enter();
	void Exit();
	void Update();
	void FixedUpdate();
	IState Transition();
}
