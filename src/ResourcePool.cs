using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools copies of Resources prefabs by name. An inactive copy is free; Fetch activates one and
/// ReturnManually deactivates it again.
/// </summary>
public static class ResourcePool
{
	private static Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

	public static void Warmup(string name, int count)
	{
		for(int i = 0; i < count; i++)
		{
			Create(name);
		}
	}

	public static GameObject Fetch(string name, Vector3 position, Quaternion rotation, Transform parent = null)
	{
		GameObject go = null;

		foreach(GameObject item in List(name))
		{
			if(!item.activeSelf)
			{
				go = item;
				break;
			}
		}

		if(go == null)
		{
			go = Create(name);
		}

		// Parent first, so the world position and rotation hold under the new parent.
		go.transform.parent = parent;
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.SetActive(true);

		return go;
	}

	public static void ReturnManually(GameObject go)
	{
		go.SetActive(false);
	}

	public static void Destroy()
	{
		foreach(List<GameObject> list in pool.Values)
		{
			foreach(GameObject go in list)
			{
				Object.Destroy(go);
			}
		}

		pool.Clear();
	}

	private static List<GameObject> List(string name)
	{
		List<GameObject> list;

		if(!pool.TryGetValue(name, out list))
		{
			list = new List<GameObject>();
			pool.Add(name, list);
		}

		return list;
	}

	private static GameObject Create(string name)
	{
		GameObject go = Object.Instantiate(Resources.Load(name)) as GameObject;
		go.SetActive(false);
		List(name).Add(go);

		return go;
	}
}
