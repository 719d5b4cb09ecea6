// Stand-in for NGUI's UIWidget: the base of labels, sprites and textures. Keeps alpha, width and
// depth; there is no art, so MakePixelPerfect has nothing to size.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public int width = 100;
	public int depth;

	public void MakePixelPerfect()
	{
	}
}
