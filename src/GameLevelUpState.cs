/*
 * Decides what follows a level: a completed game goes to GameCompleteState and a failed one to
 * GameOverState, both hiding the HUD, and otherwise a success sound plays and the next level
 * begins.
 */
using UnityEngine;

public class GameLevelUpState : GameBaseState
{
	private AnimationTimer timer;

	public GameLevelUpState(GameLogic pLogic) : base(pLogic)
	{ }

	public override void Enter()
	{
		base.Enter();
	}

	/// <summary>
	/// Left empty, so the base Update does not run in this state.
	/// </summary>
	public override void Update()
	{}

	public override IState Transition()
	{
		if (logic.CheckGameComplete()) {
			logic.HideHUD();

			return new GameCompleteState(logic);
		}
		else if (logic.CheckGameComplete() || logic.failedGame) {
			logic.HideHUD();

			return new GameOverState(logic);
		}
		else {
			SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.gameSuccess, SoundEffectChannels.Game, 0.2f);
			return new GameLevelBeginState(logic);
		}
	}
}
