// Stand-in for NGUI's UITexture: a widget showing a whole texture (nothing beyond UIWidget here).
using UnityEngine;

public class UITexture : UIWidget
{
}
