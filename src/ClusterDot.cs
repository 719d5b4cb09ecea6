/*
 * Animated dot inside a cluster variant. Awake sizes the widget pixel-perfect and then collapses
 * it to zero scale. Show tweens it to full size after a short random delay and then hands off to
 * UpdateScale, which loops through iTween's oncomplete callback. Hide stops that loop and shrinks
 * the dot back to zero. Every tween uses the name "scale", so a single StopByName call can halt
 * whichever tween is running.
 */
using UnityEngine;

public class ClusterDot : MonoBehaviour
{
	public enum moveSpeed { Fast, Normal, Slow };
	
	UIWidget sprite;
	
	public moveSpeed speed = moveSpeed.Normal;
	
	void Awake()
	{
		// initialize size
		this.MakePixelPerfectNow();
		// Zero scale keeps the dot invisible until Show grows it.
		this.transform.localScale = Vector3.zero;
	}
	
	void fetchSprite()
	{
		sprite = this.gameObject.GetComponent<UIWidget>();
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	bool isGrowing = false;
	
	/// <summary>
	/// Each call flips isGrowing and tweens toward 0.9–0.95 or 1.05–1.1. Its oncomplete calls this
	/// method again, so the pulse repeats until Hide stops the "scale" tween. Example: isGrowing is
	/// false, so it becomes true and the target is drawn from 1.05–1.1.
	/// </summary>
	public void UpdateScale()
	{
		float s;
		if (isGrowing)
		{
			isGrowing = false;
			s = UnityEngine.Random.Range(0.9f, 0.95f);
		}
		else
		{
			isGrowing = true;
			s = UnityEngine.Random.Range(1.05f, 1.1f);
		}
		
		float duration = 1f;
		
		switch (speed)
		{
			case moveSpeed.Fast:
				duration = UnityEngine.Random.Range(0.6f, 0.9f);
				break;
			
			case moveSpeed.Normal:
				duration = UnityEngine.Random.Range(1.6f, 2.2f);
				break;
			
			case moveSpeed.Slow:
				duration = UnityEngine.Random.Range(3f, 4f);
				break;
		}
		
		Vector3 newScale = new Vector3(s, s, s);
		
		iTween.ScaleTo(this.gameObject, iTween.Hash(
			"name", "scale",
			"islocal", true,
			"scale", newScale,
			"time", duration,
			"easetype", "linear",
			"oncomplete", "UpdateScale",
			"oncompletetarget", this.gameObject
        ));
	}
	
	public void MakePixelPerfectNow()
	{
		// The widget is fetched lazily because Awake calls this method before anything else has
		// read the component.
		if (sprite == null)
			fetchSprite();
		
		sprite.MakePixelPerfect();
	}
	
	public void Show()
	{
		// Gives each dot a random first pulse direction for the loop that starts when this tween
		// completes.
		isGrowing = UnityEngine.Random.Range(0, 2) > 0;
		
		// show
		float
			remDelay = UnityEngine.Random.Range(0.1f, 0.5f),
			remDuration = 0.5f;
		iTween.ScaleTo(this.gameObject, iTween.Hash(
			"name", "scale",
			"islocal", true,
			"scale", Vector3.one,
			"time", remDuration,
			"delay", remDelay,
			"easetype", "easeInOutCubic",
			"oncomplete", "UpdateScale",
			"oncompletetarget", this.gameObject
        ));
	}
	/// <summary>
	/// Stopping the named "scale" tween first ends the UpdateScale loop, so its oncomplete cannot
	/// restart growth after the shrink. Exploding skips the random delay and shrinks in 0.2 s.
	/// </summary>
	public void Hide(bool explode = false)
	{
		// hide
		iTween.StopByName(this.gameObject, "scale");

		float
			remDelay = UnityEngine.Random.Range(0.1f, 0.3f),
			remDuration = UnityEngine.Random.Range(0.3f, 0.5f);
		
		if (explode)
		{
			remDelay = 0f;
			remDuration = 0.2f;
		}
		
		iTween.ScaleTo(this.gameObject, iTween.Hash(
			"name", "scale",
			"islocal", true,
			"scale", Vector3.zero,
			"time", remDuration,
			"delay", remDelay,
			"easetype", "easeInOutCubic"
        ));
	}
}
