using UnityEngine;

/// <summary>
/// Shows the name of the friend whose best score lies in the current level.
/// </summary>
public class FriendNameDisplay : MonoBehaviour
{
	public UILabel label;

	public void Show(SocialLogicHighscoreItem item)
	{
		label.text = item.username;
		label.FadeIn(0.5f);
	}

	public void Hide()
	{
		label.FadeOut(0.5f);
	}
}
