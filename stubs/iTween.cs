// Stand-in for the iTween library: one iTween component per tween on the target object. Covers
// ScaleTo, MoveTo and ValueTo with time, delay, islocal, scale, x/y/z, from/to, name, onupdate,
// oncomplete and oncompletetarget; easetype is accepted, easing is linear. Also StopByName and
// PointOnPath (linear along the path's length).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Scale, Move, Value }

	Kind kind;
	Hashtable args;
	string tweenName;
	float time;
	float delay;
	float elapsed;
	bool begun;
	Vector3 startVector;
	Vector3 endVector;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.tweenName == name)
				Destroy(tween);
		}
	}

	// The point at fraction percent (clamped to 0..1) of the path's total length.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		float total = 0f;
		for (int i = 1; i < path.Length; i++)
			total += Vector3.Distance(path[i - 1], path[i]);

		float left = Mathf.Clamp01(percent) * total;
		for (int i = 1; i < path.Length; i++)
		{
			float segment = Vector3.Distance(path[i - 1], path[i]);
			if (segment > 0f && left <= segment)
				return Vector3.Lerp(path[i - 1], path[i], left / segment);
			left -= segment;
		}
		return path[path.Length - 1];
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		// A new move or scale replaces those running on the object; value tweens run side by side.
		if (kind != Kind.Value)
		{
			foreach (iTween running in target.GetComponents<iTween>())
			{
				if (running.kind == kind)
					Destroy(running);
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.tweenName = args["name"] as string;
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		if (tween.time <= 0f && tween.delay <= 0f)
			tween.Step(0f);
	}

	void Update()
	{
		float step = Time.deltaTime;
		if (delay > 0f)
		{
			delay -= step;
			if (delay > 0f)
				return;
			// The time left over after the delay counts for the tween.
			step = -delay;
		}
		Step(step);
	}

	void Step(float step)
	{
		if (!begun)
			TakeStart();
		elapsed += step;
		float percent = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(percent);
		if (percent >= 1f)
			Complete();
	}

	// Start values are taken when the tween starts, after its delay.
	void TakeStart()
	{
		begun = true;
		bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		if (kind == Kind.Scale)
		{
			startVector = transform.localScale;
			endVector = (Vector3)args["scale"];
		}
		else if (kind == Kind.Move)
		{
			startVector = isLocal ? transform.localPosition : transform.position;
			endVector = startVector;
			if (args.ContainsKey("x"))
				endVector.x = Convert.ToSingle(args["x"]);
			if (args.ContainsKey("y"))
				endVector.y = Convert.ToSingle(args["y"]);
			if (args.ContainsKey("z"))
				endVector.z = Convert.ToSingle(args["z"]);
		}
	}

	void Apply(float percent)
	{
		if (kind == Kind.Value)
		{
			float value = Convert.ToSingle(args["from"]) * (1f - percent) + Convert.ToSingle(args["to"]) * percent;
			if (args.ContainsKey("onupdate"))
				gameObject.SendMessage((string)args["onupdate"], value);
			return;
		}

		Vector3 current = startVector * (1f - percent) + endVector * percent;
		if (kind == Kind.Scale)
			transform.localScale = current;
		else if (args.ContainsKey("islocal") && (bool)args["islocal"])
			transform.localPosition = current;
		else
			transform.position = current;
	}

	void Complete()
	{
		if (args.ContainsKey("oncomplete"))
		{
			GameObject completeTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			completeTarget.SendMessage((string)args["oncomplete"], null);
		}
		Destroy(this);
	}
}
