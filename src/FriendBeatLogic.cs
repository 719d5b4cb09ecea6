using Prime31;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FriendBeatLogic : ScriptableObject
{
	private static FriendBeatLogic _instance = null;

	public static FriendBeatLogic Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = CreateInstance(typeof(FriendBeatLogic)) as FriendBeatLogic; 
			}
			
			return _instance;
		}
	}

	public void Initialize()
	{

	}


	/// <summary>
	/// Friend scores are cached in PlayerPrefs under the friend id, and a matching ":pushed" flag
	/// makes sure each beat is announced once.
	/// </summary>
	public void UpdateMyPosition(int score)
	{
		List<SocialLogicHighscoreItem> list = LeadboardList.Instance.GetFriends(0, score);

		foreach(SocialLogicHighscoreItem item in list)
		{
			int oldScore = PlayerPrefs.GetInt(item.id, 0);
			Debug.Log("update friend beat: " + item.score + ", old: " + oldScore + ", my: " + score);


			// An oldScore of 0 is taken as unseen, so the first sighting always stores the
			// friend's score.
			if(item.score != oldScore || oldScore == 0)
			{
				//friend has a new top score
				PlayerPrefs.SetInt(item.id, item.score);
				
				// If the friend got ahead of the score last seen, the flag is cleared so a later beat
				// can be pushed again.
				if(item.score > oldScore)
				{
					//reset he has been pushed
					PlayerPrefs.SetInt(item.id + ":pushed", 0);
				}
			}

			int pushed = PlayerPrefs.GetInt(item.id + ":pushed", 0);

			// The comparison uses the score cached before this update, not item.score.
			if(score > oldScore && pushed == 0)
			{
				PlayerPrefs.SetInt(item.id + ":pushed", 1);

				Hashtable fields = new Hashtable();
				fields.Add("id", SocialLogic.Instance.facebookId);
				fields.Add("user", SocialLogic.Instance.facebookUsername);
				fields.Add("score", score);

				string jsonString = Json.Serialize(fields);

				Debug.Log("push to friend: " + jsonString);
			}
		}
	}

}
