using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays one-shot sounds, at most once per cooldown on each channel. Instance creates its own
/// object with a few audio sources when none exists (also after a scene reload).
/// </summary>
public class SoundEffectPlayer : MonoBehaviour
{
	private const int sourceCount = 4;

	private AudioSource[] sources;
	private Dictionary<SoundEffectChannels, float> lastPlayed = new Dictionary<SoundEffectChannels, float>();

	private static SoundEffectPlayer _instance = null;

	public static SoundEffectPlayer Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject go = new GameObject("SoundEffectPlayer");
				_instance = go.AddComponent<SoundEffectPlayer>();
			}
			
			return _instance;
		}
	}

	void Awake()
	{
		sources = new AudioSource[sourceCount];

		for(int i = 0; i < sourceCount; i++)
		{
			sources[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	public void PlayWithCooldown(float cooldown, AudioClip clip, SoundEffectChannels channel, float volume = 1f)
	{
		Play(cooldown, clip, channel, volume, sources[0]);
	}

	/// <summary>
	/// Uses a random source, so overlapping sounds (explosions) don't cut each other off.
	/// </summary>
	public void PlayWithCooldownRandomSource(float cooldown, AudioClip clip, SoundEffectChannels channel, float volume = 1f)
	{
		Play(cooldown, clip, channel, volume, sources[Random.Range(0, sources.Length)]);
	}

	private void Play(float cooldown, AudioClip clip, SoundEffectChannels channel, float volume, AudioSource source)
	{
		if(clip == null)
		{
			return;
		}

		float last;

		if(lastPlayed.TryGetValue(channel, out last) && Time.time - last < cooldown)
		{
			return;
		}

		lastPlayed[channel] = Time.time;
		source.PlayOneShot(clip, volume);
	}
}
