/*
 * Pooled explosion effect. Awake records the start size and speed of every particle system in the
 * hierarchy, including the root. Run scales those baseline values by a factor chosen from the
 * cluster size and plays the whole hierarchy. Update then returns the object to the pool once the
 * root system has stopped.
 */
using UnityEngine;

public class ClusterExplosion : MonoBehaviour
{
	ParticleSystem
		particle;
	
	ParticleSystem[] _particles;
	float[] _sizes;
	float[] _speeds;
	
	bool isRunning = false;
	
	void Awake()
	{
		particle = GetComponent<ParticleSystem>();
		
		_particles = GetComponentsInChildren<ParticleSystem>();
		// Keeping the original values means every Run scales from the baseline instead of
		// compounding earlier scaling.
		_sizes = new float[_particles.Length];
		_speeds = new float[_particles.Length];
		
		for (int i = 0; i < _particles.Length; i++)
		{
			ParticleSystem m = _particles[i];
			_sizes[i] = m.startSize;
			_speeds[i] = m.startSpeed;
		}

	}
	
	void Update()
	{
		// isRunning stops an instance that has not yet been run from being returned to the pool.
		if (isRunning && !particle.isPlaying)
		{
			isRunning = false;
			ResourcePool.ReturnManually(this.gameObject);
		}
	}
	
	/// <summary>
	/// Maps a size index to a scale factor, for example 3 → 1.25. Any index outside 0–3 gives 1.
	/// </summary>
	public float GetClusterWorldSize(int size)
	{
		switch (size)
		{
			case 0: return 0.5f;	
			case 1: return 0.75f;	
			case 2: return 1f;	
			case 3: return 1.25f;	
		}
		
		return 1f;
	}
	
	public void Run(int size)
	{
		float clusterSize = GetClusterWorldSize(size);
		
		// Clearing first removes particles left over from an earlier play of this pooled instance.
		particle.Clear();
		
		for (int i = 0; i < _particles.Length; i++)
		{
			ParticleSystem m = _particles[i];
			
			// size
			m.startSize = _sizes[i] * clusterSize;
			
			// speed
			m.startSpeed = _speeds[i] * clusterSize;
		}
		
		particle.Play(true);
		isRunning = true;
	}
}
