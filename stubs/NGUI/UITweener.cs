// Stand-in for NGUI's UITweener: the shared base of TweenAlpha and TweenScale. The factor runs
// 0..1 over duration (game time) in the current direction; at the end the tween applies the end
// value, disables itself and calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float tweenFactor = 0f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool forward = true;

	public void PlayForward()
	{
		forward = true;
		enabled = true;
	}

	public void PlayReverse()
	{
		forward = false;
		enabled = true;
	}

	// Used by Begin: starts forward from 0; a duration of 0 or less ends at once.
	protected void Restart()
	{
		tweenFactor = 0f;
		forward = true;
		enabled = true;
		if (duration <= 0f)
		{
			tweenFactor = 1f;
			OnUpdate(1f);
			Finish();
		}
	}

	protected void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		tweenFactor = Mathf.Clamp01(tweenFactor + (forward ? step : -step));
		OnUpdate(tweenFactor);
		if (forward ? tweenFactor >= 1f : tweenFactor <= 0f)
			Finish();
	}

	void Finish()
	{
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	// Applies the value at factor (0 gives from, 1 gives to, exactly).
	protected abstract void OnUpdate(float factor);
}
