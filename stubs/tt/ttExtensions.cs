// Stand-in for the maker's tt framework: the global extension methods, ttRotate and ttGizmoView.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ttExtensions
{
	public static GameObject loadPrefab(string resourcePath)
	{
		return Resources.Load(resourcePath) as GameObject;
	}

	public static GameObject createInstance(this string resourcePath)
	{
		var prefab = loadPrefab(resourcePath);
		if (prefab == null)
			throw new ArgumentException("No prefab at Resources/" + resourcePath);
		return UnityEngine.Object.Instantiate(prefab);
	}

	public static T GetComponentI<T>(this GameObject go) where T : class
	{
		var own = go.GetComponents<T>();
		return own.Length > 0 ? own[0] : null;
	}

	public static T GetComponentInChildrenI<T>(this GameObject go) where T : class
	{
		foreach (var c in go.GetComponentsInChildren<Component>(true))
			if (c is T t) return t;
		return null;
	}

	// The first descendant named childName that carries a T; null if none.
	public static T GetComponent<T>(this GameObject go, string childName) where T : Component
	{
		return find<T>(go.transform, childName);
	}

	public static T GetComponent<T>(this Component c, string childName) where T : Component
	{
		return find<T>(c.transform, childName);
	}

	static T find<T>(Transform t, string name) where T : Component
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			var ch = t.GetChild(i);
			var r = ch.name == name ? ch.GetComponent<T>() : null;
			if (r == null) r = find<T>(ch, name);
			if (r != null) return r;
		}
		return null;
	}

	// GetComponent that must succeed: a missing component is an error in the prefab.
	public static T GetExistingComponent<T>(this GameObject go) where T : Component
	{
		var r = go.GetComponent<T>();
		if (r == null)
			throw new InvalidOperationException("'" + go.name + "' has no " + typeof(T).Name);
		return r;
	}

	public static T GetExistingComponent<T>(this Component c) where T : Component
	{
		return c.gameObject.GetExistingComponent<T>();
	}

	public static T GetExistingComponent<T>(this Component c, string childName) where T : Component
	{
		var r = find<T>(c.transform, childName);
		if (r == null)
			throw new InvalidOperationException("'" + c.name + "' has no child '" + childName + "' with " + typeof(T).Name);
		return r;
	}

	// Returns the object to the MultiObjectPool it came from; false if it is not a pooled object.
	public static bool freePoolObject(this GameObject go)
	{
		return ttCore.MultiObjectPool.free(go);
	}

	public static bool freePoolObject(this Component c)
	{
		return c != null && ttCore.MultiObjectPool.free(c.gameObject);
	}

	// Shows or hides the object (and its children when recursive): its renderers and its colliders, so a hidden
	// object is neither seen nor hit; the object stays active.
	public static void setVisible(this GameObject go, bool visible, bool recursive = false)
	{
		foreach (var r in go.GetComponentsInChildren<Renderer>(true))
			if (recursive || r.gameObject == go)
				r.enabled = visible;
		foreach (var c in go.GetComponentsInChildren<Collider>(true))
			if (recursive || c.gameObject == go)
				c.enabled = visible;
	}

	public static void setVisible(this Component c, bool visible, bool recursive = false)
	{
		c.gameObject.setVisible(visible, recursive);
	}

	public static void addChildResetPRS(this GameObject parent, GameObject child)
	{
		parent.transform.addChildResetPRS(child, Vector3.zero);
	}

	public static void addChildResetPRS(this Transform parent, Component child)
	{
		parent.addChildResetPRS(child.gameObject, Vector3.zero);
	}

	public static void addChildResetPRS(this Transform parent, GameObject child)
	{
		parent.addChildResetPRS(child, Vector3.zero);
	}

	public static void addChildResetPRS(this Transform parent, GameObject child, Vector3 localPosition)
	{
		var t = child.transform;
		t.parent = parent;
		t.localPosition = localPosition;
		t.localRotation = Quaternion.identity;
		t.localScale = new Vector3(1, 1, 1);
	}

	public static void alignAs(this GameObject go, Transform target)
	{
		go.transform.position = target.position;
		go.transform.rotation = target.rotation;
	}

	public static void setX(this Transform t, float x) { var p = t.position; p.x = x; t.position = p; }
	public static void setY(this Transform t, float y) { var p = t.position; p.y = y; t.position = p; }
	public static void setZ(this Transform t, float z) { var p = t.position; p.z = z; t.position = p; }

	public static Vector3 toX0Z(this Vector3 v) { return new Vector3(v.x, 0, v.z); }
	public static Vector3 toX0Z(this Vector3 v, float y) { return new Vector3(v.x, y, v.z); }

	// Heading in degrees about +Y of a direction taken as transform.right: 0 = +X, 90 = -Z
	// (Quaternion.AngleAxis(deg, Vector3.up) * Vector3.right gives the direction back).
	public static float dirToAngleDegX0Z(this Vector3 dir)
	{
		return (float)(Math.Atan2(-dir.z, dir.x) * 180 / Math.PI);
	}

	public static float randomFloat(this float min, float max) { return UnityEngine.Random.Range(min, max); }

	public static T randomItem<T>(this IList<T> list) { return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)]; }

	public static Color setA(this Color c, float a) { c.a = a; return c; }
}

// Spins its object about a local axis while playing.
public class ttRotate : MonoBehaviour
{
	public Vector3 axis = Vector3.up;
	public float speed;	// degrees per second
	public bool autostart = true;
	bool _playing;

	void Start() { if (autostart) play(); }
	public void play() { _playing = true; }
	public void stop() { _playing = false; }

	void Update()
	{
		if (_playing)
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis(speed * ttCore.GameTime.deltaTime, axis);
	}
}

// Editor gizmo holder; in the game only a marker object in the hierarchy.
public class ttGizmoView : MonoBehaviour
{
}
