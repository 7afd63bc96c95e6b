// Stand-in for the maker's tt framework: ttCore (game clock, file paths, envelopes, object pool, Localized).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ttCore
{
	// Gameplay clock: stops while the game is paused or terminating, scaled by setTimeScale.
	public static class GameTime
	{
		static float _scale = 1;
		public static bool gamePaused { get; set; }
		public static bool gameTerminating { get; set; }
		public static float deltaTime { get { return gamePaused || gameTerminating ? 0 : Time.deltaTime * _scale; } }
		public static void setTimeScale(float scale) { _scale = scale; }
	}

	public static class FileSystem
	{
		public static string persistentDataPath { get; set; }
		public static string makeFullPath(string fileName) { return (persistentDataPath ?? Application.persistentDataPath) + "/" + fileName; }
		public static void deleteFile(string fileName)
		{
			var p = makeFullPath(fileName);
			if (File.Exists(p)) File.Delete(p);
		}
	}

	// Marks a string field of a data class whose text goes through the reader's ILocalizer.
	[AttributeUsage(AttributeTargets.Field)]
	public class Localized : System.Attribute
	{
	}

	// A value moving linearly toward its target: Set(v) jumps, Set(v, speed) moves at speed units/s,
	// SetWithTime(v, t) arrives in t seconds (0 = jump).
	public class EnvelopeF
	{
		float _v, _target, _speed;
		bool _fading, _just;

		public EnvelopeF() { }
		public EnvelopeF(float value) { _v = _target = value; }

		public float Get() { return _v; }
		public bool IsFading() { return _fading; }
		public bool JustFinished() { return _just; }	// reached the target in the last TimePass
		public void Set(float value) { Set(value, 0); }
		public void SetWithTime(float value, float time) { Set(value, time > 0 ? Math.Abs(value - _v) / time : 0); }

		public void Set(float value, float speed)
		{
			_target = value;
			_speed = speed;
			_just = false;
			_fading = speed > 0 && value != _v;
			if (!_fading) _v = value;
		}

		public void TimePass(float dt)
		{
			_just = false;
			if (!_fading) return;
			float d = _target - _v, step = _speed * dt;
			if (Math.Abs(d) <= step) { _v = _target; _fading = false; _just = true; }
			else _v += Math.Sign(d) * step;
		}
	}

	// An angle in degrees ([-180,180)) turning toward its target the short way at speed deg/s (0 = at once).
	public class EnvelopeAngle
	{
		float _deg, _target, _speed;
		bool _changing, _just;

		public float getDeg() { return _deg; }
		public bool isChanging() { return _changing; }
		public bool justFinished() { return _just; }	// reached the target in the last timePass

		public void setDeg(float deg, float speed)
		{
			_target = norm(deg);
			_speed = speed;
			_just = false;
			_changing = speed > 0 && norm(_target - _deg) != 0;
			if (!_changing) _deg = _target;
		}

		public void timePass(float dt)
		{
			_just = false;
			if (!_changing) return;
			float d = norm(_target - _deg), step = _speed * dt;
			if (Math.Abs(d) <= step) { _deg = _target; _changing = false; _just = true; }
			else _deg = norm(_deg + Math.Sign(d) * step);
		}

		static float norm(float a) { return a - 360f * (float)Math.Floor((a + 180f) / 360f); }
	}

	// Components on the root of a pooled object that want to hear when it is taken (locked) and returned.
	public interface IPoolObject
	{
		void onBeforeLock();
		void onBeforeUnlock();
	}

	// Instances of prefabs kept under Root. Free instances are inactive; lockObj activates one (creating it
	// when none is free) and then calls onBeforeLock; ttExtensions.freePoolObject calls onBeforeUnlock,
	// deactivates it and puts it back under Root.
	public class MultiObjectPool
	{
		class Entry { public MultiObjectPool pool; public GameObject prefab; public bool locked; }

		static readonly Dictionary<GameObject, Entry> _entries = new Dictionary<GameObject, Entry>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<GameObject, List<GameObject>> _free = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
		readonly Action<GameObject> _onCreate;

		public GameObject Root { get; private set; }

		public MultiObjectPool(GameObject root) : this(root, 0, null) { }

		// capacity: an initial size hint, not needed here (lists grow).
		public MultiObjectPool(GameObject root, int capacity, Action<GameObject> onCreate)
		{
			Root = root;
			_onCreate = onCreate;
		}

		// Adds count free instances of the prefab.
		public void reserve(GameObject prefab, int count)
		{
			var l = freeList(prefab);
			for (int i = 0; i < count; ++i) l.Add(create(prefab));
		}

		public void reserve(string prefabPath, int count) { reserve(load(prefabPath), count); }

		public GameObject lockObj(string prefabPath) { return lockObj(load(prefabPath)); }

		public GameObject lockObj(GameObject prefab)
		{
			var l = freeList(prefab);
			GameObject go = null;
			while (go == null && l.Count > 0) { go = l[l.Count - 1]; l.RemoveAt(l.Count - 1); }	// skips destroyed ones
			if (go == null) go = create(prefab);
			_entries[go].locked = true;
			go.SetActive(true);
			foreach (var p in go.GetComponents<IPoolObject>()) p.onBeforeLock();
			return go;
		}

		// False when go is not a pooled object (or is destroyed).
		public static bool free(GameObject go)
		{
			Entry e;
			if (go == null || !_entries.TryGetValue(go, out e)) return false;
			if (!e.locked) return true;
			e.locked = false;
			foreach (var p in go.GetComponents<IPoolObject>()) p.onBeforeUnlock();
			go.SetActive(false);
			var pool = e.pool;
			if (pool.Root != null) go.transform.SetParent(pool.Root.transform);
			pool.freeList(e.prefab).Add(go);
			return true;
		}

		static GameObject load(string path)
		{
			var prefab = ttExtensions.loadPrefab(path);
			if (prefab == null) throw new ArgumentException("No prefab at Resources/" + path);
			return prefab;
		}

		List<GameObject> freeList(GameObject prefab)
		{
			List<GameObject> l;
			if (!_free.TryGetValue(prefab, out l)) _free[prefab] = l = new List<GameObject>();
			return l;
		}

		// The clone is made from the prefab switched off, so it starts inactive (no Awake until locked).
		GameObject create(GameObject prefab)
		{
			bool active = prefab.activeSelf;
			if (active) prefab.SetActive(false);
			GameObject go;
			try { go = UnityEngine.Object.Instantiate(prefab); }
			finally { if (active) prefab.SetActive(true); }
			go.transform.SetParent(Root.transform);
			if (_onCreate != null) _onCreate(go);
			_entries[go] = new Entry { pool = this, prefab = prefab };
			return go;
		}
	}
}

namespace ttData { static class NamespaceMarker { } }
namespace ttAnimation { static class NamespaceMarker { } }
