// Stand-in for NGUI's UIPanel: the panel holding widgets; only its alpha is kept.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}
