// The host example, standing in for Unity's player loop: runs the frames and turns each command
// into the player's input (touches, the back key, button clicks, app pause, alert buttons).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class GameHost
{
	/// <summary>
	/// One frame of a 60 Hz loop, about 0.0167 s. Every command moves the engine on in steps of
	/// this size, so wait turns seconds into whole frames with it.
	/// </summary>
	public const float FrameTime = 1f / 60f;

	/// <summary>
	/// Printed whenever a command name is unknown or its argument does not parse.
	/// </summary>
	const string Usage = "commands: wait S | tap | click Type.Method | back | swipe left|right | pause | resume | alert CAPTION | show | quit";

	/// <summary>
	/// Prefab recipes are registered before the scene loads so that any prefab lookup from then on
	/// finds its recipe. A single frame then runs before any command is read.
	/// </summary>
	public static void Start()
	{
		Prefabs.Register();
		Engine.LoadScene(Scene.Build);
		Engine.Frame(FrameTime);
	}

	/// <summary>
	/// Returns whether the host should keep reading input. It returns false after quit or once a
	/// frame has set QuitRequested. Empty lines return true. Unknown or malformed commands print
	/// the usage text and also return true.
	/// </summary>
	public static bool Run(string command)
	{
		string line = command.Trim();
		if (line.Length == 0)
			return true;

		// Splits at the first space. "click ScreenHome.OnStart" gives name "click" and rest
		// "ScreenHome.OnStart"; a bare "tap" gives an empty rest.
		int space = line.IndexOf(' ');
		string name = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();

		switch (name)
		{
			case "wait":
				float seconds;
				// Invariant culture makes "0.5" parse the same under any machine locale. A value
				// that does not parse falls through to the usage text.
				if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					break;
				// Rounded to whole frames: 1.5 s gives 90 frames, and 0.005 s rounds to 0, so no
				// frame runs. The loop stops early once a frame requests quit.
				int frames = (int)Math.Round(seconds / FrameTime);
				for (int i = 0; i < frames && !Engine.QuitRequested; i++)
					Engine.Frame(FrameTime);
				return !Engine.QuitRequested;
			case "tap":
				// Stands in for a tap on the play field by asking the game logic to fire a rocket.
				// The frame still runs when there is no GameLogic.
				GameLogic logic = UnityEngine.Object.FindObjectOfType(typeof(GameLogic)) as GameLogic;
				if (logic != null)
					logic.TriggerRocket();
				return Step();
			case "click":
				Click(rest);
				return Step();
			case "back":
				// Unity reports the Android back button as KeyCode.Escape.
				Input.PressKey(KeyCode.Escape);
				return Step();
			case "swipe":
				// Any other direction prints the usage text.
				if (rest != "left" && rest != "right")
					break;
				// A fast swipe: 400 px in one frame, at mid-height.
				float y = Screen.height / 2f;
				// Right swipes go from x 160 to 560 and left swipes the reverse. The Began touch
				// gets a frame of its own before the Ended touch is added, so each phase is seen
				// in a separate frame.
				float from = rest == "right" ? 160f : 560f;
				float to = rest == "right" ? 560f : 160f;
				Input.AddTouch(TouchPhase.Began, new Vector2(from, y));
				Engine.Frame(FrameTime);
				Input.AddTouch(TouchPhase.Ended, new Vector2(to, y));
				return Step();
			case "pause":
			case "resume":
				// A copy of the object list is iterated, so a handler that changes Engine.Objects
				// does not disturb the loop. Each active object gets OnApplicationPause(true) for
				// pause and (false) for resume.
				foreach (GameObject go in new List<GameObject>(Engine.Objects))
				{
					if (go && go.activeInHierarchy)
						go.SendMessage("OnApplicationPause", name == "pause");
				}
				return Step();
			case "alert":
				// The whole rest of the line, spaces included, is the caption of the button to
				// press.
				Prime31.EtceteraAndroid.ClickAlertButton(rest);
				return Step();
			case "show":
				// Program prints the Show text before calling Run, so here show only advances one
				// frame.
				return Step();
			case "quit":
				return false;
		}

		Console.WriteLine(Usage);
		return true;
	}

	/// <summary>
	/// Shared ending of the input commands: one frame runs so the input takes effect, then the
	/// result is false if that frame asked to quit.
	/// </summary>
	static bool Step()
	{
		Engine.Frame(FrameTime);
		return !Engine.QuitRequested;
	}

	// A button: calls Type.Method on the first active object that has a component of that type.
	static void Click(string target)
	{
		// Splits at the last dot, so "ScreenHome.OnStart" gives type "ScreenHome" and method
		// "OnStart".
		int dot = target.LastIndexOf('.');
		string type = dot < 0 ? target : target.Substring(0, dot);
		string method = dot < 0 ? "" : target.Substring(dot + 1);

		// A copy of the list is iterated because the invoked method may change the objects. Type
		// names are compared without namespace. A component that lacks a public parameterless
		// instance method of that name is skipped, so the first active match that has the method
		// is the one called.
		foreach (GameObject go in new List<GameObject>(Engine.Objects))
		{
			if (!go || !go.activeInHierarchy)
				continue;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb.GetType().Name != type)
					continue;
				MethodInfo info = mb.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
				if (info == null)
					continue;
				// DoNotWrapExceptions lets an exception from the handler surface as itself instead
				// of inside a TargetInvocationException.
				info.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
				return;
			}
		}

		Console.WriteLine("no active " + type + " with a public " + method + "()");
	}

	/// <summary>
	/// Builds a text snapshot in three parts: the game state line, then visible labels and sprites,
	/// then one line per live rocket and cluster. Widgets that are inactive, off camera or at zero
	/// alpha are left out.
	/// </summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		GameLogic logic = UnityEngine.Object.FindObjectOfType(typeof(GameLogic)) as GameLogic;
		if (logic != null)
			text.AppendLine("state " + logic.state + ", hits " + logic.rocketHits);

		List<string> sprites = new List<string>();
		foreach (GameObject go in Engine.Objects)
		{
			// Parts of rockets and clusters are skipped here, as are objects outside the camera's
			// rectangle.
			if (!go || !go.activeInHierarchy || InPlay(go.transform) || !OnScreen(go.transform.position))
				continue;
			// Widgets seen through the camera at the origin, with their alpha above 0.
			foreach (UIWidget widget in go.GetComponents<UIWidget>())
			{
				if (Alpha(widget) <= 0f)
					continue;
				UILabel label = widget as UILabel;
				if (label != null && !string.IsNullOrEmpty(label.text))
					text.AppendLine("label " + go.name + ": " + label.text);
				UISprite sprite = widget as UISprite;
				// A sprite with no sprite name is listed by its object name alone, otherwise as
				// "object=sprite".
				if (sprite != null)
					sprites.Add(string.IsNullOrEmpty(sprite.spriteName) ? go.name : go.name + "=" + sprite.spriteName);
			}
		}
		if (sprites.Count > 0)
			text.AppendLine("sprites " + string.Join(", ", sprites));

		foreach (GameObject go in Engine.Objects)
		{
			if (!go || !go.activeInHierarchy)
				continue;
			Rocket rocket = go.GetComponent<Rocket>();
			// Children of a double or triple rocket count once released.
			if (rocket != null && !rocket.isFinished && (!rocket.isChild || rocket.isReleased))
			{
				// The heading is the angle of the rocket's left side. A left vector of (0, 1)
				// gives atan2(1, 0) = 90.0.
				Vector3 left = -rocket.transform.right;
				float heading = Mathf.Atan2(left.y, left.x) * Mathf.Rad2Deg;
				text.AppendLine("rocket " + rocket.rocketType + (rocket.isChild ? " child" : "") + " at " + Position(go)
					+ " heading " + heading.ToString("0.0", CultureInfo.InvariantCulture)
					+ (rocket.isFocused ? " active" : "") + (rocket.isReleased ? " released" : ""));
			}
			Cluster cluster = go.GetComponent<Cluster>();
			if (cluster != null && !cluster.isFinished)
				text.AppendLine("cluster " + cluster.size + " at " + Position(go));
		}

		return text.ToString();
	}

	// What NGUI draws: the widget's alpha times that of the widgets and panels above it.
	static float Alpha(UIWidget widget)
	{
		// Multiplies alphas from the widget up to the root. For example, a widget at 0.5 under a
		// panel at 0.4 gives 0.2.
		float alpha = 1f;
		for (Transform t = widget.transform; t != null; t = t.parent)
		{
			// On the widget's own transform the widget itself is used, so a second widget on the
			// same object is not the one counted.
			UIWidget w = t == widget.transform ? widget : t.GetComponent<UIWidget>();
			if (w != null)
				alpha *= w.alpha;
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null)
				alpha *= panel.alpha;
		}
		return alpha;
	}

	/// <summary>
	/// The rectangle is centred on the origin and ignores where the camera sits. Its half-width is
	/// orthographicSize times aspect: at size 1 and 720/1280 = 0.5625 the test is |x| ≤ 0.5625 and
	/// |y| ≤ 1.
	/// </summary>
	static bool OnScreen(Vector3 p)
	{
		Camera camera = Camera.main;
		return Mathf.Abs(p.x) <= camera.orthographicSize * camera.aspect && Mathf.Abs(p.y) <= camera.orthographicSize;
	}

	// Sprites of rockets and clusters are shown by their own lines.
	static bool InPlay(Transform t)
	{
		// Checks the object itself and then every ancestor.
		for (; t != null; t = t.parent)
		{
			if (t.GetComponent<Rocket>() != null || t.GetComponent<Cluster>() != null)
				return true;
		}
		return false;
	}

	static string Position(GameObject go)
	{
		Vector3 p = go.transform.position;
		// Three decimals in the invariant culture, for example "(0.125, -0.500)".
		return "(" + p.x.ToString("0.000", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.000", CultureInfo.InvariantCulture) + ")";
	}
}
