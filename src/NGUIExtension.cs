using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Alpha fades for NGUI widgets, after an optional delay. A newer fade on a widget stops the one
/// still running there.
/// </summary>
public static class NGUIExtension
{
	private static Dictionary<UIWidget, IEnumerator> fades = new Dictionary<UIWidget, IEnumerator>();

	public static void FadeIn(this UIWidget w, float duration, float delay = 0f)
	{
		FadeTo(w, 1f, duration, delay);
	}

	public static void FadeOut(this UIWidget w, float duration, float delay = 0f)
	{
		FadeTo(w, 0f, duration, delay);
	}

	public static void FadeTo(this UIWidget w, float alpha, float duration, float delay = 0f)
	{
		IEnumerator running;

		if(fades.TryGetValue(w, out running))
		{
			w.StopCoroutine(running);
		}

		IEnumerator fade = DoFade(w, alpha, duration, delay);
		fades[w] = fade;
		w.StartCoroutine(fade);
	}

	private static IEnumerator DoFade(UIWidget w, float alpha, float duration, float delay)
	{
		if(delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		TweenAlpha.Begin(w.gameObject, duration, alpha);

		fades.Remove(w);
	}
}
