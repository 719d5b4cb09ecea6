/*
 * Celebrates finishing the game: Enter plays the win sound, attaches a CompleteExplosion to the
 * scene object named "Complete explosion" to host the explosion coroutine, and shows the complete
 * screen; Transition adds no exit of its own.
 */
using System.Collections;
using UnityEngine;

public class GameCompleteState : GameBaseState
{
	public GameCompleteState(GameLogic pLogic) : base(pLogic)
	{
	}

	public override void Enter()
	{
		base.Enter();
        SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.gameWin, SoundEffectChannels.Game);
        GameObject obj = GameObject.Find("Complete explosion");

        MonoBehaviour mb = obj.AddComponent<CompleteExplosion>();
        mb.StartCoroutine(explode());
        logic.ShowComplete();
	}

    /// <summary>
    /// Fires each ClusterExplosion under that object in turn with variant 0 or 1 (the integer
    /// Random.Range excludes its upper bound), waiting 0.2 to 0.4 seconds between them.
    /// </summary>
    IEnumerator explode() {
        GameObject obj = GameObject.Find("Complete explosion");
        ClusterExplosion[] exp = obj.GetComponentsInChildren<ClusterExplosion>();
        foreach (ClusterExplosion bomb in exp) {
            SoundEffectPlayer.Instance.PlayWithCooldownRandomSource(0.03f, PrefabAudioManager.Instance.explosion, SoundEffectChannels.Explosion, 0.3f);
            bomb.Run(Random.Range(0, 2));
            yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
        }
    }

    public override IState Transition()
	{
		return base.Transition();
	}
}
