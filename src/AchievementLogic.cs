using Prime31;
using System;
using System.Text;
using UnityEngine;

#if UNITY_ANDROID
using Facebook;
#endif

public class AchievementLogic : ScriptableObject
{
	private static AchievementLogic _instance = null;

	public static AchievementLogic Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = CreateInstance(typeof(AchievementLogic)) as AchievementLogic; 
			}
			
			return _instance;
		}
	}

	public void Initialize()
	{
		SocialLogic.facebookLogin += onUserLogin;
	}

	public void reportAchievement(int index, string id)
	{
		if(GameCenterLogic.Instance.isInitialized)
		{
			GameCenterLogic.Instance.reportAchievement(id, 100f);
		}
		else
		{
			string send = ";gc," + id;
			PlayerPrefs.SetString("aclog", PlayerPrefs.GetString("aclog") + send);
		}

		if(SocialLogic.Instance.IsUserLoggedIn)
		{
			SocialLogic.Instance.PostAchievement(index);
		}
		else
		{
			string send = ";fb," + index;
			PlayerPrefs.SetString("aclog", PlayerPrefs.GetString("aclog") + send);
		}
	}

	public void SendOfflineAchievements()
	{
		Debug.Log("send offline achievements");

		string items = PlayerPrefs.GetString("aclog");
		string itemsKeep = string.Empty;

		if(!string.IsNullOrEmpty(items))
		{
			string[] splitItems = items.Split(new char[]{';'});

			foreach(string item in splitItems)
			{
				if(!string.IsNullOrEmpty(item))
				{
					string[] allData = item.Split(new char[]{','});
					bool sendProgress = false;

					if(allData.Length == 2 && !string.IsNullOrEmpty(allData[0]) && !string.IsNullOrEmpty(allData[1]))
					{
						switch(allData[0])
						{
							case "gc":
								if(GameCenterLogic.Instance.isInitialized)
								{
									sendProgress = true;
									GameCenterLogic.Instance.reportAchievement(allData[1], 100f);
								}
							break;

							case "fb":
								if(SocialLogic.Instance.IsUserLoggedIn)
								{
									sendProgress = true;
									SocialLogic.Instance.PostAchievement(int.Parse(allData[1]));
								}
							break;
						}
					}

					if(!sendProgress)
					{
						itemsKeep += ";" + item;
					}
				}
			}
		}

		Debug.Log("Offline list keep. " + itemsKeep);
		PlayerPrefs.SetString("aclog", itemsKeep);
	}
	 

	private void onUserLogin(bool success)
	{
		if(success == true)
		{
			SendOfflineAchievements();
		}
	}
}
