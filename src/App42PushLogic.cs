/*
 * Relays push messages. Instance searches the scene for an existing component, so one must be
 * placed there. OnGCMLastMessageSuccess logs only non-null messages.
 */
using UnityEngine;

public class App42PushLogic : MonoBehaviour
{

	private static App42PushLogic _instance = null;

	public static App42PushLogic Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(App42PushLogic)) as App42PushLogic; 
			}
			
			return _instance;
		}
	}

	// Use this for initialization
	public void Start ()
	{
	}

	public void StoreDeviceId(string deviceId)
	{

	}

	public void OnGCMMessageSuccess(string msg)
	{
	}

	public void OnGCMLastMessageSuccess(string msg)
	{
		if (msg != null)
		{
			Debug.Log("Push Message is Here: " + msg);
		}
	}
}
