// Stand-in for NGUI's UIGrid: Reposition lays out the active children in one row, cellWidth apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			Vector3 pos = child.localPosition;
			pos.x = index * cellWidth;
			child.localPosition = pos;
			index++;
		}
	}
}
