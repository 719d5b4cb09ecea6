// Stand-in for NGUI's UIButton: only the four state colours.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color defaultColor = new Color(1f, 1f, 1f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
}
