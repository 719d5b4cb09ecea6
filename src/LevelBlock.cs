/*
 * A level segment built around a RageSpline. It samples the spline into a polyline path, rebuilt
 * on enable, and lets its cluster spawn points refresh and measures the path length. Show runs a
 * coroutine that logs analytics, enables a background, starts a spline alpha timer, activates
 * GameLogic's clusters and rockets and subscribes to rocket triggers. Hide runs the reverse: it
 * logs duration and outcome, finishes and pools clusters, hides rocket trails and disables the
 * block. OnRocketTrigger fans out child rockets and spawns pooled trails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class LevelBlock : MonoBehaviour
{
	public int levelMin = 1;
	public int levelMax = 100;
	
	public bool eShowRocket = true;
	public bool eShowLine = true;
	
	[SerializeField] private float
		_lineBegin;

	RageSpline _spline;
	Vector3[] _path;
	float _distance;

	GameLogic _logic;

	List<RocketTrail> trails;
	Transform trailParent;
	
	Backgrounds bgBase;
	BackgroundItem bgItem;
	BackgroundPlate bgPlate;

	float levelStartTime;

	FriendNameDisplay friendNameDisplay;

	public bool inTransition = false;
	public bool outTransition = false;
	AnimationTimer _transition;
	AnimationTimer _splineAlpha;

	Cluster[] blockClusters;
	IRocket[] blockRockets;

	public event DisplayEvent onShow;

	public event DisplayEvent onHide;

	public delegate void DisplayEvent();

	[SerializeField] private float _rotationSpeed = 720f;
	
	[SerializeField] private float _speedOffset = 1f;
	
	[SerializeField] private float _rocketSize = 1f;
	
	[SerializeField] private float _lineEnd = 0.9f;


	void OnEnable()
	{
		// rebuild path when enabled
		UpdatePath();
	}

	void Awake()
	{
		bgBase = FindObjectOfType(typeof(Backgrounds)) as Backgrounds;
		friendNameDisplay = FindObjectOfType(typeof(FriendNameDisplay)) as FriendNameDisplay;
	}

	public RageSpline spline
	{
		get
		{
			// initialize
			if (_spline == null)
				_spline = GetComponent<RageSpline>();
			return _spline;
		}
	}

	public GameLogic logic
	{
		get
		{
			if (_logic == null)
				_logic = FindObjectOfType(typeof(GameLogic)) as GameLogic;
			return _logic;
		}
	}

	/// <summary>
	/// The path is rebuilt whenever it is missing or has fewer than 10 points.
	/// </summary>
	public Vector3[] path
	{
		get
		{
			// refresh when empty
			if (_path == null || _path.Length < 10)
				UpdatePath();
			// return array
			return _path;
		}
	}

	public int nameNumber()
	{
		// The object name must be a word, a space and a number: "Level 12" gives 12.
		string[] arrayName = this.gameObject.name.Split(' ');
		return int.Parse(arrayName[1]);
	}

	public float rotationSpeed
	{
		get { return _rotationSpeed; }
		set { _rotationSpeed = value; }
	}

	public float rocketSize
	{
		get { return _rocketSize; }
		set { _rocketSize = value; }
	}

	public float speedOffset
	{
		get { return _speedOffset; }
		set { _speedOffset = value; }
	}

	public float Distance
	{
		get { return _distance; }
	}

	public float lineBegin
	{
		get { return _lineBegin; }
		set { _lineBegin = value; }
	}

	public float lineEnd
	{
		get { return _lineEnd; }
		set { _lineEnd = value; }
	}

	
	public void UpdatePath()
	{
		// The spline parameter advances in steps of 0.001, but a sample is kept only when it lies
		// more than 0.015 world units from the last kept point. From 0 to 0.9 this checks about
		// 900 samples.
		float
			_lod = 0.015f,
			_tlod = 0.001f;
		
		// build list
		float
			h = lineBegin;
		List<Vector3> list = new List<Vector3>();
		list.Add(transform.TransformPoint(spline.spline.GetPoint(h)));
		Vector3 tmpPos = list[0];
		
		// divide
		while (h < lineEnd)
		{
			Vector3 pos = transform.TransformPoint(spline.spline.GetPoint(h));
			float dis = Vector3.Distance(tmpPos, pos);
			if (dis > _lod)
			{
				list.Add(pos);
				tmpPos = pos;
			}
			h += _tlod;
		}
		
		// set to array
		_path = list.ToArray();
	}

	public void UpdateClusters()
	{
		ClusterSpawnPoint[] sp = GetComponentsInChildren<ClusterSpawnPoint>();
		// Each spawn point re-randomizes its placement. The path length is then recomputed.
		foreach (ClusterSpawnPoint s in sp)
			s.Refresh();
		
		// update distance
		CalculateDistance();
	}

	// update distance
	public void CalculateDistance()
	{
		_distance = 0;
		// Sums the segment lengths of the polyline; reading path may rebuild it first.
		for (int i = 1; i < path.Length; i++)
			_distance += Vector3.Distance(path[i], path[i-1]);
	}
	
	void Update()
	{
		if (inTransition || outTransition)
		{
			if (_splineAlpha != null)
			{
				_splineAlpha.Update();
				if (_splineAlpha.isComplete)
					return;
			}
		}
	}
	
	/*
	 * Display
	 */
	public void Show()
	{
		inTransition = true;
		StartCoroutine(ShowNow());
	}
	
	public IEnumerator ShowNow()
	{
		// Cached once; this requires an active object named "Trails" to exist.
		if (trailParent == null)
			trailParent = GameObject.Find("Trails").transform;
		
		if (onShow != null)
			onShow();
		
		/*
		 * Analytics
		 */
		GameAnalytics.NewDesignEvent("View:Level");
		GameAnalytics.NewDesignEvent(this.name + ":Begin");
		levelStartTime = Time.time;

		/*
		 * Background
		 */
		bgItem = bgBase.GetBackground();
		bgItem.Enable();
		
		bgPlate = FindObjectOfType(typeof(BackgroundPlate)) as BackgroundPlate;
		
		/*
		 * Prepare rocket trail
		 */
		trails = new List<RocketTrail>();
		
		
		yield return new WaitForSeconds(0.5f);
		
		
		/*
		 * Display Spline and hide plate
		 */
		float
			splineT = this.Distance,
			splineW = splineT * 0.4f,
			splineL = (splineT - splineW) * 0.5f;
		
		
		// splineL is 30% of the path length, and only it is used later: the rockets wait splineL/2
		// seconds. For example, a length of 10 gives a 1.5 s wait, and a length of 0 (never
		// calculated) gives no wait. Update advances this timer only while a transition flag is
		// set.
		_splineAlpha = new AnimationTimer(0.5f, 0);
	
		bgPlate.Hide();
		
		yield return new WaitForSeconds(0.5f);


		/*
		 * Display Clusters
		 */
		blockClusters = logic.clusterList.ToArray();
		// These snapshots of GameLogic's lists are reused by HideNow to finish and release the
		// same objects.
		blockRockets = logic.rocketList.ToArray();

		foreach (Cluster cluster in blockClusters)
			cluster.isInitialized = true;
		
		// wait for the spline to appear
		yield return new WaitForSeconds(splineL/2);

		/*
		 * Display Rockets
		 */
		foreach (Rocket rocket in blockRockets)
		{
			// The foreach casts each IRocket to Rocket, so an element of any other type throws.
			// The trigger handler stays subscribed until HideNow removes it.
			rocket.isInitialized = true;
			rocket.OnTrigger += OnRocketTrigger;
		}
		
		inTransition = false;

		while (_splineAlpha.isComplete == false)
			yield return null;
		
		//
		// Level name
		//
		SocialLogicHighscoreItem friendItem = LeadboardList.Instance.GetFriend(logic.blockActive.levelMin, logic.blockActive.levelMax);
		if (friendItem != null)
			friendNameDisplay.Show(friendItem);
	}
	
	/*
	 * Hide
	 */
	public void Hide()
	{
		outTransition = true;
		StartCoroutine(HideNow());
	}
	
	IEnumerator HideNow()
	{
		if (onHide != null)
			onHide();
		
		yield return new WaitForSeconds(0.5f);
		
		/*
		 * Analytics
		 */
		GameLogic g = FindObjectOfType(typeof(GameLogic)) as GameLogic;

		// Time elapsed since ShowNow stored levelStartTime.
		float levelTimeUsed = Time.time - levelStartTime;
		string status = g.failedGame ? "Failed" : "Success";
		
		GameAnalytics.NewDesignEvent(this.name + ":End:" + status, levelTimeUsed);
		
		/*
		 * remove friend name
		 */
		friendNameDisplay.Hide();
		
		/*
		 * background plate
		 */
		bgPlate.Show();
		
		/*
		 * close
		 */
		_splineAlpha = new AnimationTimer(0.8f, 1f);
		
		logic.activeRocket = null;
		
		// Marks every cluster finished before the fade, so none stays active while the block
		// closes.
		foreach (Cluster cluster in blockClusters)
		{
			if (cluster.isFinished == false)
				cluster.isFinished = true;
		}
		
		foreach (Rocket rocket in blockRockets)
		{
			rocket.OnTrigger -= OnRocketTrigger;
			
			if (rocket.isFinished == false)
				rocket.isFinished = true;
		}
		
		foreach (RocketTrail trail in trails)
		{
			trail.Hide();
		}
		
		yield return new WaitForSeconds(0.5f);
		
		while (_splineAlpha.isComplete == false)
			yield return null;
		
		//
		// Next!
		//
		
		// clusters
		foreach (Cluster cluster in blockClusters)
		{
			// Clusters go back to the pool only after the closing alpha timer has completed.
			cluster.isFinished = true;
			ResourcePool.ReturnManually(cluster.gameObject);
		}
		yield return null;
		
		// rockets
		foreach (Rocket rocket in blockRockets)
		{
		}
		yield return null;
		
		/*
		 * Unload
		 */
		bgItem.Disable();
		bgItem = null;
		
		// The flag reset below still runs after deactivation because no yield comes between them.
		Disable();
		
		outTransition = false;
	}
	
	/*
	 * Switch
	 */
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		this.gameObject.SetActive(false);
	}
	
	/*
	 * Trigger from rocket
	 */
	void OnRocketTrigger(Rocket rocket)
	{
		// For a RocketMultiple, the first unreleased child rockets in blockRockets (up to 2 for
		// Double, 3 for Tripple) are moved to the trigger point. Each is turned about its forward
		// axis by 0°/180° or 0°/120°/240°, then given a trail, focused and released. A Normal or
		// Rotate rocket only gets a trail with its own rotation.
		Vector3 p = rocket.transform.position;
		Quaternion r = rocket.transform.rotation;
		Quaternion o = Quaternion.identity;
		
		if (rocket is RocketMultiple)
		{
			int i = 0;
			int max = 0;
			if (rocket.rocketType == Rocket.typeRocketDefault.Double)
				max = 2;
			else if (rocket.rocketType == Rocket.typeRocketDefault.Tripple)
				max = 3;
			
			foreach (Rocket foundRocket in blockRockets)
			{
				// i counts released children; with a rocket type other than Double or Tripple, max
				// stays 0 and nothing is released.
				if (foundRocket.isChild == true && foundRocket.isReleased == false && i < max)
				{
					// count one
					i++;
					
					if (rocket.rocketType == Rocket.typeRocketDefault.Double)
					{
						if (i == 1)
							o = r;
						else if (i == 2)
							o = r * Quaternion.AngleAxis(180f, Vector3.forward);
					}
					else if (rocket.rocketType == Rocket.typeRocketDefault.Tripple)
					{
						if (i == 1)
							o = r;
						else if (i == 2)
							o = r * Quaternion.AngleAxis(120f, Vector3.forward);
						else if (i == 3)
							o = r * Quaternion.AngleAxis(240f, Vector3.forward);
					}

					foundRocket.transform.position = p;
					foundRocket.transform.rotation = o;
					
					SendTrail(foundRocket, p, o);
					
					foundRocket.isFocused = true;
					foundRocket.Release();
				}
			}
		}
		else if (rocket.type == ClusterSpawnPoint.ClusterType.Normal ||
		         rocket.type == ClusterSpawnPoint.ClusterType.Rotate)
		{
			// flip
			o = r * Quaternion.AngleAxis(180f, Vector3.forward);
			
			// make new trail
			SendTrail(rocket, p, r);
		}
		else
		{
			
		}
	}

	/// <summary>
	/// Trails come from the pool under the cached "Trails" parent and are recorded so HideNow can
	/// hide them all.
	/// </summary>
	void SendTrail(Rocket rocket, Vector3 position, Quaternion rotation)
	{
		// make new trail
		GameObject trailObj = ResourcePool.Fetch("Rocket Trail", position, rotation, trailParent);
		RocketTrail trail = trailObj.GetComponent<RocketTrail>();
		trail.Boot(rocket);
		trails.Add(trail);	
	}
}
