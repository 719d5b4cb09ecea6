// Stand-in for NGUI's UISprite: a widget showing a sprite of an atlas, by name.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;
}
