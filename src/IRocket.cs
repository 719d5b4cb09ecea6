using UnityEngine;

/// <summary>
/// What GameLogic, BlocksCreator and LevelBlock use of a rocket.
/// </summary>
public interface IRocket
{
	bool isFinished { get; set; }
	bool isChild { get; }
	bool isFocused { get; set; }
	bool isInteractionEnabled { get; set; }
	bool isReleased { get; }
	GameObject gameObject { get; }

	void Release();

	void Boot(Vector3[] pPath, ClusterSpawnPoint.ClusterType cType, 
	          float pDelay, float pMoveTime, float pMoveSpeed, float pRotationSpeed, float pReleaseSpeedMultiplier,
	          float pSize, int pDepth, bool pIsChild);
}
