// Stand-in for the Unity player loop: the scene's objects, the scripts' life cycle (messages
// found by name), coroutines, 2D trigger physics and camera visibility. Engine itself is not a
// Unity type: it is the hook through which the host example drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static List<Action> later = new List<Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int building;
		static List<GameObject> built;
		static Action sceneBuilder;
		static bool loadLevel;
		static float fixedAccumulator;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Exceptions that scripts threw inside messages and coroutines (logged, as Unity does).</summary>
		public static int ExceptionCount { get; private set; }

		/// <summary>The live scene objects in creation order, active or not.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static void RegisterPrefab(string name, Func<GameObject> recipe) { prefabs[name] = recipe; }

		public static void Later(Action action) { later.Add(action); }

		/// <summary>Builds the scene with build, then wakes its active objects.</summary>
		public static void LoadScene(Action build)
		{
			DestroyScene();
			sceneBuilder = build;
			Build(() => { build(); return null; });
		}

		internal static void LoadLevel() { loadLevel = true; }

		/// <summary>Back to a fresh start, for tests: no scene, no saved progress, time at zero.</summary>
		public static void Reset()
		{
			DestroyScene();
			sceneBuilder = null;
			loadLevel = false;
			later.Clear();
			Input.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			fixedAccumulator = 0f;
			QuitRequested = false;
			ExceptionCount = 0;
			AudioListener.volume = 1f;
			PlayerPrefs.DeleteAll();
			Prime31.EtceteraAndroid.Reset();
			Prime31.EtceteraAndroidManager.Reset();
			Prime31.GoogleIAB.Reset();
			Prime31.GoogleIABManager.Reset();
			Facebook.Unity.FB.Reset();
			Facebook.Unity.AccessToken.Reset();
			global::AdColony.Reset();
			I2.Loc.LocalizationManager.Reset();
		}

		static void DestroyScene()
		{
			// Every root object is destroyed here, but Unity keeps the objects marked
			// DontDestroyOnLoad when it loads a scene.
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					Destroy(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			Renderer.all.Clear();
			Physics2D.Clear();
		}

		/// <summary>One frame of deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			List<Action> now = later;
			later = new List<Action>();
			foreach (Action action in now)
				Guard(action);

			Time.time += deltaTime;
			RunStarts();

			fixedAccumulator += deltaTime;
			// Nothing caps the catch-up here, so a long frame runs every fixed step it covers.
			// Unity limits the time one frame can account for to Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.live && mb.started)
						Call(mb, ref mb.fixedUpdate, "FixedUpdate");
				Physics2D.Step();
				foreach (Coroutine c in coroutines.ToArray())
					if (c.wait is WaitForFixedUpdate && !c.done)
						Step(c);
			}

			Time.deltaTime = deltaTime;
			RunStarts();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started)
					Call(mb, ref mb.update, "Update");

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.wait is WaitForFixedUpdate || c.waitFrame >= Time.frameCount)
					continue;
				WaitForSeconds seconds = c.wait as WaitForSeconds;
				Coroutine inner = c.wait as Coroutine;
				// Any other yielded value resumes on the next frame here, including a nested
				// IEnumerator or a CustomYieldInstruction. Unity runs a yielded IEnumerator to its
				// end first, and keeps waiting while a CustomYieldInstruction reports keepWaiting.
				if (seconds != null ? Time.time >= c.resumeTime : inner == null || inner.done)
					Step(c);
			}

			Renderer.UpdateVisibility();
			Input.Clear();

			if (loadLevel)
			{
				loadLevel = false;
				LoadScene(sceneBuilder);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.live || mb.started)
					continue;
				mb.started = true;
				IEnumerator routine = Send(mb, "Start", null) as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine);
			}
		}

		static void Call(MonoBehaviour mb, ref Action cached, string name)
		{
			if (cached == null)
			{
				MethodInfo m = Find(mb.GetType(), name, 0);
				cached = m == null ? (Action)(() => { }) : () => Invoke(mb, m, null);
			}
			cached();
		}

		/* ---- objects and the life cycle ---- */

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (built != null)
				built.Add(go);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject template = original as GameObject;
			// Only prefabs registered for Resources.Load can be cloned here, while Unity's
			// Instantiate can clone any object, including one already in the scene.
			if (template == null || template.recipe == null)
				throw new NotSupportedException("Instantiate needs a prefab from Resources.Load");
			return Build(() =>
			{
				GameObject go = template.recipe();
				go.name = template.name + "(Clone)";
				if (position.HasValue)
					go.transform.position = position.Value;
				if (rotation.HasValue)
					go.transform.rotation = rotation.Value;
				return go;
			});
		}

		/// <summary>Runs a builder with the life cycle held back, then wakes what it made.</summary>
		static GameObject Build(Func<GameObject> builder)
		{
			List<GameObject> outer = built;
			built = new List<GameObject>();
			building++;
			GameObject root;
			List<GameObject> made = built;
			try
			{
				root = builder();
			}
			finally
			{
				building--;
				built = outer;
				if (outer != null)
					outer.AddRange(made);
			}
			if (building == 0)
				foreach (GameObject go in made)
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
						Activate(mb);
			return root;
		}

		internal static void Added(Component c)
		{
			Renderer r = c as Renderer;
			if (r != null)
				Renderer.all.Add(r);
			Collider2D col = c as Collider2D;
			if (col != null)
				Physics2D.colliders.Add(col);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.recipe != null)
				return;
			behaviours.Add(mb);
			if (building == 0)
				Activate(mb);
		}

		/// <summary>Awake once, then OnEnable, for a script whose object is active in the hierarchy.</summary>
		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			if (!mb.awakened)
			{
				mb.awakened = true;
				Send(mb, "Awake", null);
			}
			if (!mb.live && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.live = true;
				Send(mb, "OnEnable", null);
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			if (!mb.live)
				return;
			mb.live = false;
			Send(mb, "OnDisable", null);
		}

		/// <summary>This object and its descendants that are active in the hierarchy.</summary>
		internal static List<GameObject> ActiveTree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			if (root.activeInHierarchy)
				AddTree(root, list);
			return list;
		}

		static void AddTree(GameObject go, List<GameObject> list)
		{
			if (!go.activeSelf)
				return;
			list.Add(go);
			foreach (Transform child in go.transform)
				AddTree(child.gameObject, list);
		}

		internal static void ActiveChanged(List<GameObject> before, List<GameObject> after)
		{
			if (building > 0 || before.Count == after.Count)
				return;
			foreach (GameObject go in before)
				if (!go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
						Deactivate(mb);
			foreach (GameObject go in after)
				if (!before.Contains(go))
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
						Activate(mb);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (building > 0 || !mb.awakened)
				return;
			if (mb.enabled)
				Activate(mb);
			else if (mb.live)
			{
				mb.live = false;
				Send(mb, "OnDisable", null);
			}
		}

		/// <summary>
		/// Destruction takes effect at once here, whereas Unity's Object.Destroy puts off the
		/// actual destruction until after the current Update loop.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform)
					Destroy(child.gameObject);
				foreach (Component c in go.components.ToArray())
					Destroy(c);
				go.destroyed = true;
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp == null)
			{
				obj.destroyed = true;
				return;
			}
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				Deactivate(mb);
				if (mb.awakened)
					Send(mb, "OnDestroy", null);
				behaviours.Remove(mb);
			}
			comp.destroyed = true;
			if (!(comp is Transform))
				comp.gameObject.components.Remove(comp);
			if (comp is Renderer)
				Renderer.all.Remove((Renderer)comp);
			if (comp is Collider2D)
				Physics2D.colliders.Remove((Collider2D)comp);
		}

		/* ---- messages ---- */

		/// <summary>Finds a method of that name and parameter count, private ones too, up the class chain.</summary>
		static MethodInfo Find(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		static object Send(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args == null ? 0 : args.Length);
			return m == null ? null : Invoke(mb, m, args);
		}

		/// <summary>One message with an optional argument, as SendMessage does.</summary>
		internal static void Message(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Find(mb.GetType(), name, 1);
			if (m != null && (value != null || !m.GetParameters()[0].ParameterType.IsValueType))
				Invoke(mb, m, new object[] { value });
			else if ((m = Find(mb.GetType(), name, 0)) != null)
				Invoke(mb, m, null);
		}

		/// <summary>Sends a message to every script of the object, active or not.</summary>
		internal static void Broadcast(GameObject go, string name, object value)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				Message(mb, name, value);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException);
				return null;
			}
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Fail(e);
			}
		}

		static void Fail(Exception e)
		{
			ExceptionCount++;
			Debug.LogError(e.ToString());
		}

		/* ---- coroutines ---- */

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == owner && match(c))
				{
					c.done = true;
					coroutines.Remove(c);
				}
		}

		/// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
		static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Fail(e);
				more = false;
			}
			if (c.done)
				return;
			if (!more)
			{
				c.done = true;
				coroutines.Remove(c);
				foreach (Coroutine waiting in coroutines.ToArray())
					if (waiting.wait == c && !waiting.done)
						Step(waiting);
				return;
			}
			c.wait = c.routine.Current;
			c.waitFrame = Time.frameCount;
			WaitForSeconds seconds = c.wait as WaitForSeconds;
			if (seconds != null)
				c.resumeTime = Time.time + seconds.seconds;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal object wait;
		internal int waitFrame;
		internal float resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}
}
