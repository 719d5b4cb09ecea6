// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's UIWidget, else of its UIPanel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// The current alpha of the widget (or panel).
	public float value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
				return widget.alpha;
			return GetComponent<UIPanel>().alpha;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
				widget.alpha = value;
			else
				GetComponent<UIPanel>().alpha = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null)
			comp = go.AddComponent<TweenAlpha>();
		comp.from = comp.value;
		comp.to = alpha;
		comp.duration = duration;
		comp.Restart();
		return comp;
	}
}
