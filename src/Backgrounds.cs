using UnityEngine;

/// <summary>
/// Parent of the level backgrounds; each level shows one picked at random.
/// </summary>
public class Backgrounds : MonoBehaviour
{
	public BackgroundItem GetBackground()
	{
		// Inactive items count too: the hidden ones are the ones to pick from.
		BackgroundItem[] items = GetComponentsInChildren<BackgroundItem>(true);

		return items[Random.Range(0, items.Length)];
	}
}
