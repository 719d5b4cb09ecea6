using UnityEngine;

public static class HelperUtil
{
	/// <summary>
	/// New players see an ad every 5th failed run, players who reached 20 every 3rd.
	/// </summary>
	public static void UpdateAdIndex()
	{
		GameLogic logic = Object.FindObjectOfType(typeof(GameLogic)) as GameLogic;

		logic.levelBetweenAd = PlayerPrefs.GetInt("SCORE_TOP", 0) < 20 ? 5 : 3;
	}
}
