using UnityEngine;

/// <summary>
/// Run flags on the Instance; store and ad switches as statics. IsPublicFreeStore and
/// IAPDebugForceEditorMode stay false, so the purchase check is always in force.
/// </summary>
public class GameSettings : ScriptableObject
{
	public bool HasStartedApplication;
	public bool IsDebugMode;
	public bool GameReplay;
	public bool GameAdContinue;

	public static readonly bool IsPublicFreeStore = false;
	public static bool adBetweenLevels = true;
	public static bool adWhenSave = true;
	public static bool adShowOffline = true;
	public static bool IAPDebugModeMaster = false;
	public static readonly bool IAPDebugForceEditorMode = false;
	public static bool IsSamsungStore = false;
	public static string IAPAndroidKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	private static GameSettings _instance = null;

	public static GameSettings Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = CreateInstance(typeof(GameSettings)) as GameSettings; 
			}
			
			return _instance;
		}
	}
}
