/*
 * Places a spawn point on its parent LevelBlock's path and computes up to three cluster positions
 * around it. Refresh picks a progress value along the path, a distance and a size, either at
 * random or fixed when editorUpdate is true. It moves the transform onto the path, orients it
 * according to type, and offsets each cluster along the transform's forward axis. The owning block
 * is found by walking up the parents and is then cached. Callers read the results through the
 * clusterPosition properties and clusterSize.
 */
using UnityEngine;

public class ClusterSpawnPoint : MonoBehaviour
{
	public enum ClusterType { Normal, Rotate, DoubleNormal, DoubleRotate, TrippleNormal, TrippleRotate };

	public ClusterType type = ClusterType.Normal;

	public float progressFrom;
	public float progressTo = 0.1f;
	float _progressCache;
	
	public float distanceFrom = 0.3f;
	public float distanceTo = 1f;
	float _distanceCache;
	
	/// <summary>
	/// The indices match the size indices used by GetClusterWorldSize.
	/// </summary>
	public string[] clusterSizeList = {
		"Size 0.5",		// 0
		"Size 0.75",	// 1
		"Size 1",		// 2
		"Size 1.25"		// 3
	};
	
	public int sizeFrom = 0;
	public int sizeTo;
	int _sizeCache = 0;
	
	LevelBlock _block;
	
	
	[SerializeField] private Vector3 
		_clusterPosition;
	[SerializeField] private Vector3
		_clusterPosition1;
	[SerializeField] private Vector3
		_clusterPosition2;
	
	
	public bool editorShowEdges = true;
	public Color editorColor = Color.blue;
	
	
	public void Refresh(bool editorUpdate = false)
	{
		// Editor mode uses fixed values, progressFrom and distanceFrom, so the point does not jump
		// while it is being edited.
		_progressCache = editorUpdate ? progressFrom : UnityEngine.Random.Range(progressFrom, progressTo);
		_distanceCache = editorUpdate ? distanceFrom : UnityEngine.Random.Range(distanceFrom, distanceTo);
		// The integer Random.Range excludes sizeTo: sizeFrom 0 and sizeTo 3 give 0–2. Editor mode
		// shows sizeTo itself.
		_sizeCache = editorUpdate ? sizeTo : UnityEngine.Random.Range(sizeFrom, sizeTo);
		
		Vector3 point = iTween.PointOnPath(this.path, _progressCache);
		// The samples 0.01 ahead and behind give the path direction at the point, which the Normal
		// types use for LookAt.
		Vector3 pointNext = iTween.PointOnPath(this.path, _progressCache + 0.01f);
		Vector3 pointPrevious = iTween.PointOnPath(this.path, _progressCache - 0.01f);
		
		// Slots a type does not use stay at zero: Normal and Rotate fill only the first, the
		// Double types fill two.
		_clusterPosition = _clusterPosition1 = _clusterPosition2 = Vector3.zero;
		
		this.transform.position = point;
		
		
		if (this.type == ClusterType.Normal)
		{
			this.transform.LookAt(pointNext);
			// Lerp with t = 1 returns its second argument, so this is point + forward × distance.
			_clusterPosition = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
		}
		else if (this.type == ClusterType.Rotate)
		{
			// The Rotate types derive the pitch from progress: rotationSpeed 720 at progress 0.05
			// gives −36°, with yaw fixed at 270°.
			this.transform.eulerAngles = new Vector3(-block.rotationSpeed * _progressCache, 270f, 0f);
			_clusterPosition = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
		}
		else if (this.type == ClusterType.DoubleNormal)
		{
			this.transform.LookAt(pointNext);
			_clusterPosition = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
			
			// Each extra cluster gets its own random distance, even in editor mode.
			_distanceCache = UnityEngine.Random.Range(distanceFrom, distanceTo);
			// The second cluster points back along the path, on the opposite side from the first.
			this.transform.LookAt(pointPrevious);
			_clusterPosition1 = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
		}
		else if (this.type == ClusterType.DoubleRotate)
		{
			this.transform.eulerAngles = new Vector3(-block.rotationSpeed * _progressCache, 270f, 0f);
			_clusterPosition = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
			
			_distanceCache = UnityEngine.Random.Range(distanceFrom, distanceTo);
			// Adding 180° to the pitch places the second cluster opposite the first.
			this.transform.eulerAngles = new Vector3(-block.rotationSpeed * _progressCache + 180, 270f, 0f);
			_clusterPosition1 = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
		}
		else if (this.type == ClusterType.TrippleNormal)
		{
			this.transform.LookAt(pointNext);
			_clusterPosition = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);

			_distanceCache = UnityEngine.Random.Range(distanceFrom, distanceTo);
			// LookAt resets the orientation before each Rotate, so the 120° and 240° turns about
			// the local x axis are measured from the path direction and do not accumulate.
			this.transform.LookAt(pointNext);
			this.transform.Rotate(Vector3.right, 120);
			_clusterPosition1 = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);

			_distanceCache = UnityEngine.Random.Range(distanceFrom, distanceTo);
			this.transform.LookAt(pointNext);
			this.transform.Rotate(Vector3.right, 240);
			_clusterPosition2 = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
		}
		else if (this.type == ClusterType.TrippleRotate)
		{
			this.transform.eulerAngles = new Vector3(-block.rotationSpeed * _progressCache, 270f, 0f);
			_clusterPosition = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
			
			_distanceCache = UnityEngine.Random.Range(distanceFrom, distanceTo);
			this.transform.eulerAngles = new Vector3(-block.rotationSpeed * _progressCache + 120, 270f, 0f);
			_clusterPosition1 = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
			
			_distanceCache = UnityEngine.Random.Range(distanceFrom, distanceTo);
			this.transform.eulerAngles = new Vector3(-block.rotationSpeed * _progressCache + 240, 270f, 0f);
			_clusterPosition2 = Vector3.Lerp(point, point + this.transform.forward * _distanceCache, 1);
		}
		
		pixelMove(ref _clusterPosition);
		pixelMove(ref _clusterPosition1);
		pixelMove(ref _clusterPosition2);
		
		// The name shows progressFrom, not the randomized progress.
		this.gameObject.name = "CLUSTER (" + this.progressFrom + ")";
	}
	
	void pixelMove(ref Vector3 obj)
	{
	}
	
	public Vector3[] path
	{
		get { return block.path; }
	}
	
	public LevelBlock block
	{
		get
		{
			// Walks up the parents until one has a LevelBlock. If no ancestor has one, curr
			// becomes null and the loop throws.
			if (_block == null)
			{
				Transform curr = this.transform;
				while (_block == null)
				{
					curr = curr.parent;
					_block = curr.GetComponent<LevelBlock>();
				}
			}
			return _block;
		}
	}
	
	public Vector3 clusterPosition
	{
		get { return _clusterPosition; }
	}
	
	public Vector3 clusterPosition1
	{
		get { return _clusterPosition1; }
	}
	
	public Vector3 clusterPosition2
	{
		get { return _clusterPosition2; }
	}
	
	public int clusterSize
	{
		get { return _sizeCache; }
	}
	
	/// <summary>
	/// Same size-index table as ClusterExplosion.GetClusterWorldSize.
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
}
