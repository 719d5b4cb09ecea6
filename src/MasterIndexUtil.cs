using UnityEngine;

/// <summary>
/// Master-mode rank: one rank per 20 hits, five ranks (0 to 4). The rank slows the game in
/// master mode.
/// </summary>
public static class MasterIndexUtil
{
	public static int GetIndex(int hits)
	{
		int index = hits / 20;

		return index > 4 ? 4 : index;
	}

	public static void SetIndex(int hits)
	{
		PlayerPrefs.SetInt("MASTERINDEX", GetIndex(hits));
	}

	public static int GetIndex()
	{
		return PlayerPrefs.GetInt("MASTERINDEX", 0);
	}

	public static float GameSpeed()
	{
		if(PlayerPrefs.GetInt("MASTERMODE") == 0)
		{
			return 1f;
		}

		return 0.9f - 0.1f * GetIndex();
	}
}
