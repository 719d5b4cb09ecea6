/*
 * A particle trail that flies like Rocket.Move at 2.8 units per second. It stops when the followed
 * rocket collides or when its timer completes, then returns itself to ResourcePool once every
 * child particle has died.
 */
using UnityEngine;

public class RocketTrail : MonoBehaviour
{
	private bool isActive;
	private bool isComplete;
	private Rocket rFollow;

	private ParticleSystem particle;
	private ParticleSystem[] particles;

	private AnimationTimer timer;


	void Awake ()
	{
		// The first child ParticleSystem is the one controlled. Stop(true) and Play(true) also
		// affect its children.
		particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		particle = particles[0];
		particle.Stop(true);
		particle.Clear();
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	public void Boot(Rocket rocket)
	{
		rFollow = rocket;
		isActive = true;
		isComplete = false;
		transform.localScale = Vector3.one;
		
		particle.Clear();
		particle.Play(true);

		timer = new AnimationTimer(0.03f, 0.0f);
	}

	public void Hide()
	{
		isActive = false;
		isComplete = true;

		particle.Stop(true);
	}
	
	void FixedUpdate ()
	{
		if(isActive)
		{
			float moveSpeed = 2800f;
			transform.position += transform.right * -1 * moveSpeed * (Time.deltaTime * 0.001f);
		}

		if(!isComplete && rFollow != null && rFollow.isCollided)
		{
			isActive = false;
			isComplete = true;
			particle.Stop(true);
		}
	}

	void Update()
	{
		if(timer != null)
		{
			timer.Update();
			
			if(timer.isComplete && !isComplete)
			{
				Hide();
			}
		}

		// Returning to the pool only after the particle count reaches zero lets trails that are
		// already emitted fade out fully.
		if(isComplete)
		{
			int pCount = 0;

			foreach(ParticleSystem ps in particles)
			{
				pCount += ps.particleCount;
			}

			if(pCount == 0)
			{
				ResourcePool.ReturnManually(this.gameObject);				
			}
		}
	}
}
