// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject and Resources. The life cycle itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return this == other as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the short type name, as in "Player (GameObject)", where Unity prints the full one,
		/// "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }

		/// <summary>The first component of that type on an active object, or null.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				Component c = go.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> recipe;
		bool _activeSelf = true;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Register(this);
		}

		/// <summary>A prefab template that Resources.Load hands out; it is not part of the scene.</summary>
		internal GameObject(string name, Func<GameObject> recipe)
		{
			this.name = name;
			this.recipe = recipe;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			List<GameObject> before = Engine.ActiveTree(this);
			_activeSelf = value;
			Engine.ActiveChanged(before, Engine.ActiveTree(this));
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			// As the engine does, the abstract classes and the base MonoBehaviour itself can't be added.
			if (type.IsAbstract || type == typeof(MonoBehaviour))
			{
				Debug.LogError("AddComponent: the class " + type.Name + " can't be added to " + name);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>Depth first from this object; objects that are not active are left out unless asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			foreach (Transform child in go.transform)
				Collect(child.gameObject, includeInactive, list);
		}

		/// <summary>The first active object with that name.</summary>
		public static GameObject Find(string name)
		{
			// A name containing '/' is compared as a whole name here. Unity instead walks it as a
			// path through the hierarchy.
			foreach (GameObject go in Engine.Objects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		/// <summary>Calls the method, private ones too, on every script of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Message((MonoBehaviour)c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour)
					Engine.EnabledChanged((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awakened, live, started;
		internal Action update, fixedUpdate;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		/// <summary>Stops that very enumerator, when it runs on this script.</summary>
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => ReferenceEquals(c.routine, routine)); }

		/// <summary>
		/// Stops only coroutines that were started by that method name; the scripts start theirs
		/// from enumerators, so none is.
		/// </summary>
		public void StopCoroutine(string methodName) { }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs here; Unity's CreateInstance also calls the new instance's
		/// Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public static class Resources
	{
		/// <summary>The prefab that the host registered under that name, or null.</summary>
		public static Object Load(string path)
		{
			Func<GameObject> recipe;
			// Each call builds a new template object, so two loads of one path are not ==. Unity
			// hands back the same loaded asset.
			return Engine.prefabs.TryGetValue(path, out recipe) ? new GameObject(path, recipe) : null;
		}
	}
}
