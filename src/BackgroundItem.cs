/*
 * Shows or hides its own object as a level background.
 */
using UnityEngine;

public class BackgroundItem : MonoBehaviour
{
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
