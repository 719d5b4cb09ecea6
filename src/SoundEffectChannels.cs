/// <summary>
/// Each channel has its own cooldown in SoundEffectPlayer.
/// </summary>
public enum SoundEffectChannels
{
	Game,
	GameFail,
	Explosion,
	Rocket
}
