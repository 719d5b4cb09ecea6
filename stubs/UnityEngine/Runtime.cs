// Stand-in for the rest of the UnityEngine API that the scripts call: time, logging, saved
// preferences, application, screen, input, camera, audio, particles, renderers, 2D physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Always 0.02 (Unity's default) and read-only here, while Unity lets scripts assign
		/// fixedDeltaTime.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	/// <summary>Kept in playerprefs.txt in the working directory, so progress lasts from run to run.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FileName))
						foreach (string line in File.ReadAllLines(FileName))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values)
				lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
			File.WriteAllLines(FileName, lines);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && v.StartsWith("i") && int.TryParse(v.Substring(1), out i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture);
			// Rewrites the whole file on every set. Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = "s" + value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public enum SystemLanguage { English, Swedish, Unknown }

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		/// <summary>From the machine's culture: Swedish for sv, else English.</summary>
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "sv" ? SystemLanguage.Swedish : SystemLanguage.English; }
		}

		public static void Quit() { Engine.QuitRequested = true; }

		/// <summary>
		/// Only prints the link, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("[open url] " + url); }

		/// <summary>At the end of this frame the scene is destroyed and built again.</summary>
		public static void LoadLevel(int index) { Engine.LoadLevel(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 portrait, while Unity reports the real window or device size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Fed by the host: keys and touches last one frame.</summary>
	public static class Input
	{
		static readonly List<KeyCode> keys = new List<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static void PressKey(KeyCode key) { keys.Add(key); }

		public static void AddTouch(TouchPhase phase, Vector2 position)
		{
			touches.Add(new Touch { phase = phase, position = position });
		}

		internal static void Clear()
		{
			keys.Clear();
			touches.Clear();
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				// The Camera component's own enabled flag is not checked here, while Unity's
				// Camera.main takes the first enabled camera tagged MainCamera.
				foreach (GameObject go in Engine.Objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
						return go.GetComponent<Camera>();
				return null;
			}
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	/// <summary>A blank, named placeholder: there is no sound data.</summary>
	public class AudioClip : Object { }

	/// <summary>The speaker's stand-in: prints the clip it plays.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			// Ignores volumeScale and plays nothing; Unity would play the clip at that volume.
			Console.Out.WriteLine("[sound] " + clip.name);
		}
	}

	/// <summary>Plays for its duration, then stops by itself; it holds particles only while playing.</summary>
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 1f;
		public float duration = 1f;
		bool playing;
		float startTime;

		public bool isPlaying { get { return playing && Time.time < startTime + duration; } }
		/// <summary>
		/// A fixed 10 while playing rather than the live particle count Unity gives.
		/// </summary>
		public int particleCount { get { return isPlaying ? 10 : 0; } }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.playing = true;
				ps.startTime = Time.time;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.playing = false;
		}

		/// <summary>Nothing to remove: particles are only counted while the system plays.</summary>
		public void Clear(bool withChildren = true) { }
	}

	/// <summary>Visible while its object is active inside the main camera's orthographic view.</summary>
	public class Renderer : Component
	{
		internal static readonly List<Renderer> all = new List<Renderer>();

		public bool enabled = true;
		public bool isVisible { get; private set; }

		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (Renderer r in all.ToArray())
			{
				bool visible = cam != null && r.enabled && r.gameObject.activeInHierarchy && InView(cam, r.transform.position);
				if (r.isVisible && !visible)
					Engine.Broadcast(r.gameObject, "OnBecameInvisible", null);
				r.isVisible = visible;
			}
		}

		static bool InView(Camera cam, Vector3 p)
		{
			Vector3 c = cam.transform.position;
			float h = cam.orthographicSize;
			// Tests only the transform's position against the main camera's rectangle. Unity uses
			// the renderer's bounds and counts any camera that draws it.
			return Math.Abs(p.x - c.x) <= h * cam.aspect && Math.Abs(p.y - c.y) <= h;
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		/// <summary>
		/// Starts as true here, while a new Unity collider is not a trigger; Step also reports
		/// overlaps whatever this flag holds.
		/// </summary>
		public bool isTrigger = true;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Rigidbody2D : Component
	{
		bool sleeping;

		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
	}

	/// <summary>Trigger overlaps of boxes and circles in the XY plane, checked each fixed step.</summary>
	public static class Physics2D
	{
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		static readonly HashSet<Collider2D[]> ignored = new HashSet<Collider2D[]>(new PairComparer());
		static readonly HashSet<Collider2D[]> touching = new HashSet<Collider2D[]>(new PairComparer());

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			Collider2D[] pair = { collider1, collider2 };
			if (ignore)
				ignored.Add(pair);
			else
				ignored.Remove(pair);
		}

		internal static void Clear()
		{
			colliders.Clear();
			ignored.Clear();
			touching.Clear();
		}

		/// <summary>OnTriggerEnter2D goes to the scripts of both colliders when a pair starts to overlap.</summary>
		internal static void Step()
		{
			List<Collider2D> active = new List<Collider2D>();
			foreach (Collider2D c in colliders)
				if (c.enabled && c.gameObject.activeInHierarchy)
					active.Add(c);
			for (int i = 0; i < active.Count; i++)
				for (int j = i + 1; j < active.Count; j++)
				{
					Collider2D a = active[i], b = active[j];
					Collider2D[] pair = { a, b };
					bool overlap = a.gameObject != b.gameObject && (a.attachedRigidbody != null || b.attachedRigidbody != null)
						&& !ignored.Contains(pair) && Overlap(a, b);
					if (!overlap)
					{
						touching.Remove(pair);
						continue;
					}
					if (!touching.Add(pair))
						continue;
					// Only the enter message is sent: no OnTriggerStay2D or OnTriggerExit2D
					// follows as it would in Unity.
					Engine.Broadcast(a.gameObject, "OnTriggerEnter2D", b);
					Engine.Broadcast(b.gameObject, "OnTriggerEnter2D", a);
				}
			touching.RemoveWhere(p => !active.Contains(p[0]) || !active.Contains(p[1]));
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is BoxCollider2D && b is BoxCollider2D)
				return !Separated(Corners((BoxCollider2D)a), Corners((BoxCollider2D)b));
			if (a is CircleCollider2D && b is CircleCollider2D)
			{
				float r = Radius((CircleCollider2D)a) + Radius((CircleCollider2D)b);
				return (Center(a) - Center(b)).magnitude < r;
			}
			BoxCollider2D box = a as BoxCollider2D ?? (BoxCollider2D)b;
			CircleCollider2D circle = a as CircleCollider2D ?? (CircleCollider2D)b;
			return BoxTouchesCircle(Corners(box), Center(circle), Radius(circle));
		}

		static Vector2 Center(Collider2D c) { return c.transform.TransformPoint(c.offset); }

		static float Radius(CircleCollider2D c)
		{
			Vector3 s = c.transform.lossyScale;
			return c.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
		}

		static Vector2[] Corners(BoxCollider2D box)
		{
			float hx = box.size.x / 2f, hy = box.size.y / 2f;
			Vector2 o = box.offset;
			return new Vector2[] {
				box.transform.TransformPoint(new Vector3(o.x - hx, o.y - hy)),
				box.transform.TransformPoint(new Vector3(o.x + hx, o.y - hy)),
				box.transform.TransformPoint(new Vector3(o.x + hx, o.y + hy)),
				box.transform.TransformPoint(new Vector3(o.x - hx, o.y + hy))
			};
		}

		static bool BoxTouchesCircle(Vector2[] box, Vector2 center, float radius)
		{
			for (int i = 0; i < 4; i++)
				if (SegmentDistance(box[i], box[(i + 1) % 4], center) < radius)
					return true;
			return Inside(box, center);
		}

		static bool Inside(Vector2[] box, Vector2 p)
		{
			bool pos = false, neg = false;
			for (int i = 0; i < 4; i++)
			{
				float c = Cross(box[(i + 1) % 4] - box[i], p - box[i]);
				pos |= c > 0f;
				neg |= c < 0f;
			}
			return !(pos && neg);
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		static float SegmentDistance(Vector2 a, Vector2 b, Vector2 p)
		{
			Vector2 ab = b - a;
			float len = ab.x * ab.x + ab.y * ab.y;
			float t = len == 0f ? 0f : Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len);
			return (p - (a + ab * t)).magnitude;
		}

		/// <summary>Separating axis test for two convex quadrilaterals.</summary>
		static bool Separated(Vector2[] p, Vector2[] q)
		{
			foreach (Vector2[] shape in new Vector2[][] { p, q })
				for (int i = 0; i < 4; i++)
				{
					Vector2 edge = shape[(i + 1) % 4] - shape[i];
					Vector2 axis = new Vector2(-edge.y, edge.x);
					float pMin, pMax, qMin, qMax;
					Project(p, axis, out pMin, out pMax);
					Project(q, axis, out qMin, out qMax);
					if (pMax < qMin || qMax < pMin)
						return true;
				}
			return false;
		}

		static void Project(Vector2[] shape, Vector2 axis, out float min, out float max)
		{
			min = float.MaxValue;
			max = float.MinValue;
			foreach (Vector2 v in shape)
			{
				float d = v.x * axis.x + v.y * axis.y;
				min = Math.Min(min, d);
				max = Math.Max(max, d);
			}
		}

		class PairComparer : IEqualityComparer<Collider2D[]>
		{
			public bool Equals(Collider2D[] x, Collider2D[] y)
			{
				return ReferenceEquals(x[0], y[0]) && ReferenceEquals(x[1], y[1]) || ReferenceEquals(x[0], y[1]) && ReferenceEquals(x[1], y[0]);
			}

			public int GetHashCode(Collider2D[] p)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p[0]) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p[1]);
			}
		}
	}

	/// <summary>Draws nothing: there is no editor.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	/// <summary>No device behind it: every static field reads as its type's default.</summary>
	public class AndroidJavaClass : IDisposable
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
