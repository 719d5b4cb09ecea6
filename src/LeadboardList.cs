using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the latest friends scoreboard from SocialLogic for lookups by score range.
/// </summary>
public class LeadboardList : ScriptableObject
{
	private List<SocialLogicHighscoreItem> _list = new List<SocialLogicHighscoreItem>();

	private static LeadboardList _instance = null;

	public static LeadboardList Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = CreateInstance(typeof(LeadboardList)) as LeadboardList; 
			}
			
			return _instance;
		}
	}

	public void Initialize()
	{
		// Removed first, so a second call does not subscribe twice.
		SocialLogic.scoreListUpdate -= OnScoreListUpdate;
		SocialLogic.scoreListUpdate += OnScoreListUpdate;
	}

	private void OnScoreListUpdate(List<SocialLogicHighscoreItem> list)
	{
		_list = list;
	}

	/// <summary>
	/// Friends' rows (never the player's own) with min <= score <= max.
	/// </summary>
	public List<SocialLogicHighscoreItem> GetFriends(int min, int max)
	{
		List<SocialLogicHighscoreItem> friends = new List<SocialLogicHighscoreItem>();

		foreach(SocialLogicHighscoreItem item in _list)
		{
			if(!item.isMe && item.score >= min && item.score <= max)
			{
				friends.Add(item);
			}
		}

		return friends;
	}

	/// <summary>
	/// The best friend in the range, or null.
	/// </summary>
	public SocialLogicHighscoreItem GetFriend(int min, int max)
	{
		SocialLogicHighscoreItem best = null;

		foreach(SocialLogicHighscoreItem item in GetFriends(min, max))
		{
			if(best == null || item.score > best.score)
			{
				best = item;
			}
		}

		return best;
	}
}
