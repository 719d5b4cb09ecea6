using UnityEngine;

/// <summary>
/// Scene component holding the game's sound clips; Instance finds it in the scene.
/// </summary>
public class PrefabAudioManager : MonoBehaviour
{
	public AudioClip gameFail;
	public AudioClip gameSuccess;
	public AudioClip gameWin;
	public AudioClip explosion;
	public AudioClip rocket;
	public AudioClip click;

	private static PrefabAudioManager _instance = null;

	public static PrefabAudioManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(PrefabAudioManager)) as PrefabAudioManager; 
			}
			
			return _instance;
		}
	}
}
