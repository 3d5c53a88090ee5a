/*
 * Small helpers the scene builders use to make objects as a Unity scene file would hold them.
 */
using UnityEngine;

public static class Build
{
	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	public static T Child<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}
}

// The same helpers under a name that the builders whose own method is called Build can reach.
public static class Make
{
	public static GameObject Go(string name, Transform parent = null, bool active = true) { return Build.Go(name, parent, active); }

	public static T Add<T>(GameObject go) where T : Component { return Build.Add<T>(go); }

	public static T Child<T>(string name, Transform parent, bool active = true) where T : Component { return Build.Child<T>(name, parent, active); }
}
