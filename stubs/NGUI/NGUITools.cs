// Stand-in for NGUI's NGUITools: only SetActive.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
