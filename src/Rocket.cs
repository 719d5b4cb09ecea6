/*
 * A single rocket that is pooled and reused. Boot resets its state, places it at the start of a
 * spline path, picks sprites and starts a state machine that Update and FixedUpdate drive. Release
 * fires OnTrigger. Hitting a Cluster spawns explosions and fires OnSuccess, while leaving view or
 * touching an OutsideWall after release fires OnFailed. Each of these result callbacks fires at
 * most once per Boot.
 */
using UnityEngine;

public class Rocket : MonoBehaviour, IRocket
{
	public enum typeRocketDefault
	{
		Normal,
		Double,
		Tripple
	}

	public Rocket.typeRocketDefault _rocketType;

	// Delegates
	public delegate void OnRocketDelegate(Rocket pRocket);
	
	// Public members
	public GameObject shipActive;
	public GameObject shipInactive;
	public GameObject shipRing;
	public UISprite shipActiveSprite;
	public UISprite shipInactiveSprite;
	public OnRocketDelegate OnTrigger;
	public OnRocketDelegate OnSuccess;
	public OnRocketDelegate OnFailed;

	StateMachine statemachine;

	// Boot properties
	[HideInInspector] public bool isInitialized 							= false;
	[HideInInspector] public float delay 									= 0f;
	[HideInInspector] public float moveSpeed;
	[HideInInspector] public float moveTime;
	[HideInInspector] public float moveReleaseSpeedMultiplier 				= 0.0001f;
	[HideInInspector] public float rotationSpeed;
	[HideInInspector] public float size 									= 1f;
	[HideInInspector] public ClusterSpawnPoint.ClusterType type;

	private string path;

	// Protected members
	protected bool _isFocused				= false;
	protected bool _isChild					= false;

	// members
	private Vector3[] _path;

	// properties
	public bool isReleased { get; set; }
	public bool isInteractionEnabled { get; set; }
	public bool isFinished { get; set; }
	public bool isCollided { get; set; }

	public bool isChild { get; set; }
	public int clusterSize { get; private set; }

	[HideInInspector]
	public UISprite[] sprites;
	private GameLogic gl;

	public Rocket.typeRocketDefault rocketType
	{ 
		get{ return _rocketType; } 
	}

	/// <summary>
	/// The active sprite shows when the rocket is focused or released, and the inactive sprite
	/// shows otherwise. The ring shows only for the three rotate cluster types, and only before
	/// release.
	/// </summary>
	public virtual bool isFocused
	{
		get { return _isFocused; }
		set
		{
			_isFocused = value;
			shipActive.SetActive(value || isReleased);
			shipInactive.SetActive(!value && !isReleased);

			shipRing.SetActive((type == ClusterSpawnPoint.ClusterType.Rotate || 
			                    type == ClusterSpawnPoint.ClusterType.DoubleRotate || 
			                    type == ClusterSpawnPoint.ClusterType.TrippleRotate) && !isReleased);
		}
	}

	#region -----------------------------------------------------
	// Unity events

	void Awake()
	{
		sprites = GetComponentsInChildren<UISprite>();
		MakePixelPerfect();

		// The body sleeps until the state machine moves it.
		GetComponent<Rigidbody2D>().Sleep();
		
		gl = FindObjectOfType(typeof (GameLogic)) as GameLogic;
	}

	/// <summary>
	/// Reinitialises a pooled rocket. The order matters: type and isReleased are set before
	/// isFocused, because its setter reads both to choose the sprites and the ring. _path must be
	/// assigned before MoveAndRotateOnSpline(0f) samples it.
	/// </summary>
	public virtual void Boot(Vector3[] pPath, ClusterSpawnPoint.ClusterType cType, 
	                         float pDelay, float pMoveTime, float pMoveSpeed, float pRotationSpeed, float pReleaseSpeedMultiplier,
	                         float pSize, int pDepth, bool pIsChild)
	{
		_path = pPath;
		type = cType;
		
		isReleased = false;
		isFinished = false;
		isInteractionEnabled = false;
		isFocused = false;
		isInitialized = false;
		isCollided = false;

		GetComponent<Rigidbody2D>().Sleep();

        delay = pDelay;
		moveSpeed = pMoveSpeed;
        moveTime = pMoveTime;
		moveReleaseSpeedMultiplier = pReleaseSpeedMultiplier;
        isChild = pIsChild;
        rotationSpeed = pRotationSpeed;
        size = pSize;


        MoveAndRotateOnSpline(0f);

		
		// With MASTERMODE 0 and a Double rocket the sprite is "g_game-rocket-0-double-enabled".
		// With MasterIndexUtil index 2 and a Normal rocket it is "g_game-rocket-2-enabled".
		string special = string.Empty;

		switch(rocketType)
		{
		    case Rocket.typeRocketDefault.Double: special = "double-"; break;
		    case Rocket.typeRocketDefault.Tripple: special = "tripple-"; break;
		}


		if(PlayerPrefs.GetInt("MASTERMODE") == 0){
			shipActiveSprite.spriteName = "g_game-rocket-0-"+special+"enabled";
			shipInactiveSprite.spriteName = "g_game-rocket-0-"+special+"disabled";
		}else{
			int index = MasterIndexUtil.GetIndex();
			shipActiveSprite.spriteName = "g_game-rocket-"+index+"-"+special+"enabled";
			shipInactiveSprite.spriteName = "g_game-rocket-"+index+"-"+special+"disabled";
		}

        // The state machine is created last, so Update and FixedUpdate do nothing for a rocket
        // that was never booted.
        statemachine = new StateMachine();
        statemachine.ChangeState(new RocketBootState(this));
	}

	public virtual void Release()
	{
		// Child rockets stay silent. The 0.03 cooldown keeps several rockets released together
		// from stacking the sound.
		if(!isChild){
			SoundEffectPlayer.Instance.PlayWithCooldown(0.03f,PrefabAudioManager.Instance.rocket,SoundEffectChannels.Rocket);
		}

		isReleased = true;
		shipRing.SetActive(false);
		
		if(OnTrigger != null)
		{
			OnTrigger(this);
		}
	}

	/// <summary>
	/// If the path point is more than 0.1 units away, the rocket snaps straight to it. Otherwise it
	/// moves fixedDeltaTime×10 of the gap, so at a 0.02 step it covers 0.2 of the remaining
	/// distance.
	/// </summary>
	public void MoveOnSpline(float pProgress)
	{
		float speed = 10f;
		Vector3 newVector = iTween.PointOnPath(_path, pProgress);
		Vector3 newPosition = Vector3.Lerp(transform.position, newVector, Time.fixedDeltaTime * speed);

		float distance = Vector3.Distance(newVector, transform.position);

		if(distance > 0.1f)
		{
			transform.position = newVector;
		}
		else
		{
			transform.position = newPosition;
		}
	}
	
	public void MoveAndRotateOnSpline(float pProgress)
	{
		MoveOnSpline(pProgress);

		// The rocket faces a point 0.001 further along the path, and the 90° yaw then lines its
		// local -right axis, which Move flies along, up with the path.
		Vector3 lookTarget = iTween.PointOnPath(_path, pProgress + 0.001f);
	    transform.LookAt(lookTarget, Vector3.up);
		transform.Rotate(Vector3.up, 90f);
	}

	public void Update()
	{
		if (statemachine != null)
		{
			statemachine.Update();
		}
	}
	
	public void FixedUpdate()
	{
		if (statemachine != null)
		{
			statemachine.FixedUpdate();
		}
	}

	/// <summary>
	/// At 2800×0.001 the rocket travels 2.8 units per second along -right, about 0.047 units in a
	/// 60 fps frame.
	/// </summary>
	public void Move()
	{
		moveSpeed = 2800f;
		transform.position += transform.right * -1 * moveSpeed * (Time.deltaTime * 0.001f);
	}

	public virtual void AnimateOnSpline(float pProgress)
	{
		// Normal types follow the path's direction. Rotate types keep a fixed yaw and spin on x by
		// progress×rotationSpeed; with progress 0.5 and speed 720 that is -360°.
		if(type == ClusterSpawnPoint.ClusterType.Normal || 
		   type == ClusterSpawnPoint.ClusterType.DoubleNormal ||
		   type == ClusterSpawnPoint.ClusterType.TrippleNormal
		)
		{
			MoveAndRotateOnSpline(pProgress);
		}
		else
		{
			MoveOnSpline(pProgress);
			transform.eulerAngles = new Vector3(pProgress * -rotationSpeed, 270f, 0f);
			transform.Rotate(Vector3.up, 90f);
		}
	}
	#endregion

	#region -----------------------------------------------------
	// Private / Public

	public virtual void OnBecameInvisible()
	{
		// Only a released, unfinished rocket reports failure, so OnFailed fires once and a rocket
		// that already hit a cluster never fails.
		if(isReleased && !isFinished)
		{
			SetColliders(false);

			isFinished = true;
			
			if(OnFailed != null)
			{
				OnFailed(this);
			}
		}
	}

	public void OnTriggerEnter2D(Collider2D pCollider)
	{
		// An OutsideWall counts the same as leaving the screen.
		if(pCollider.gameObject.tag == "OutsideWall")
		{
			OnBecameInvisible();
			return;
		}

		if(pCollider.gameObject.tag == "Cluster")
		{
			Cluster cluster = pCollider.gameObject.GetComponent<Cluster>();
			// Hit returns the size that is passed to every explosion. Setting isFinished here
			// stops a later OnBecameInvisible from also reporting failure.
			clusterSize = cluster.Hit();
			GetComponent<Collider2D>().enabled = false;
			isFinished = true;
			isCollided = true;

			// At levelMin 98 all three explosion prefabs play at z 0, two of them jittered up to
			// 0.12 units. Otherwise one prefab, chosen from 1 to 3, plays at z 2.
			if(gl.blockActive.levelMin == 98)
			{
				Vector3 clusterPos = pCollider.transform.position;
				clusterPos.z = 0f;


				GameObject g = ResourcePool.Fetch("Cluster Explosion 1", clusterPos, Quaternion.identity);
				g.GetComponent<ClusterExplosion>().Run(clusterSize);


				Vector3 offset = clusterPos + Random.insideUnitSphere * 0.12f;
				g = ResourcePool.Fetch("Cluster Explosion 2", offset, Quaternion.identity);
				g.GetComponent<ClusterExplosion>().Run(clusterSize);


				Vector3 offset2 = clusterPos + Random.insideUnitSphere * 0.12f;
				g = ResourcePool.Fetch("Cluster Explosion 3", offset2, Quaternion.identity);
				g.GetComponent<ClusterExplosion>().Run(clusterSize);
			}
			else
			{
				Vector3 clusterPos = pCollider.transform.position;
				clusterPos.z = 2f;
				
				// The integer Range excludes its upper bound, so this yields 1, 2 or 3.
				int rand = Random.Range(1, 4);
				GameObject g = ResourcePool.Fetch("Cluster Explosion " + rand, clusterPos, Quaternion.identity);
				g.GetComponent<ClusterExplosion>().Run(clusterSize);
			}

			if(OnSuccess != null)
			{
				OnSuccess(this);
			}
		}
	}

	public void SetColliders(bool enabled)
	{
		Collider2D[] cs = GetComponentsInChildren<Collider2D>();

		foreach(Collider2D col in cs)
		{
			col.enabled = enabled;
		}
	}

	void OnDrawGizmos()
	{
		if(!Application.isPlaying)
		{
			Gizmos.color = Color.yellow;
			// 60×0.001 gives a radius of 0.06 units. The line drawn below shows 2 units along the
			// direction Move flies.
			Gizmos.DrawWireSphere(transform.position, 60f * 0.001f);
		}

		Gizmos.color = isFocused ? Color.green : Color.red;
		Gizmos.DrawLine(transform.position, transform.position + transform.right * -1f * 2f);
	}

	public void MakePixelPerfect()
	{
		foreach(UIWidget w in sprites)
		{
			w.MakePixelPerfect();
		}
	}

	#endregion
}
