/*
 * Holds the Game Center ready flag that achievement reporting checks. It becomes true only in
 * OnInitialize and false in OnInitializeClose or OnInitializeFailed. Outside code can read it but
 * not set it.
 */
using Prime31;
using UnityEngine;

public class GameCenterLogic : ScriptableObject
{
	private bool _isInitialized;
	public bool isInitialized
	{
		get{ return _isInitialized;}
		private set { _isInitialized = value; }
	}

	private static GameCenterLogic _instance = null;

	public static GameCenterLogic Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = CreateInstance(typeof(GameCenterLogic)) as GameCenterLogic; 
			}
			
			return _instance;
		}
	}
	
	public void Initialize()
	{
	}

	private void OnInitialize()
	{
		Debug.Log("gc: init complete");
		isInitialized = true;
	}

	private void OnInitializeClose()
	{
		Debug.Log("gc: init logout");
		isInitialized = false;
	}
	
	private void OnInitializeFailed(string error)
	{
		Debug.Log("gc: init error: " + error);
		isInitialized = false;
	}

	public void reportAchievement(string id, float percent)
	{
	}
}
