/*
 * Stand-in for the Unity engine: the player loop, driven by the host program or a test instead of
 * Unity's player. It keeps every live object, runs Awake/OnEnable/Start/FixedUpdate/Update/
 * LateUpdate/OnDisable/OnDestroy and coroutines as Unity does, clones object trees for Instantiate,
 * swaps scenes at the end of a frame, and lets the host wire what a scene file would serialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<MonoBehaviour> _deferred = new List<MonoBehaviour>();
		private static readonly List<GameObject> _destroyQueue = new List<GameObject>();
		private static readonly HashSet<GameObject> _prefabs = new HashSet<GameObject>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		private static int _deferDepth;
		internal static string _pendingScene;

		/// <summary>Destroys every object, clears the engine's state and puts the app's data under folder.</summary>
		public static void Reset(string folder)
		{
			// What a teardown callback makes (a singleton asked for in OnDisable) goes too.
			for (int pass = 0; pass < 10 && _objects.Count > 0; pass++)
			{
				foreach (GameObject go in _objects.ToArray()) destroyNow(go);
			}
			foreach (GameObject go in _objects.ToArray()) destroyTree(go);
			_objects.Clear();
			_coroutines.Clear();
			_deferred.Clear();
			_destroyQueue.Clear();
			_prefabs.Clear();
			_deferDepth = 0;
			_pendingScene = null;
			SceneManager._active = new Scene("");
			Directory.CreateDirectory(folder);
			Application.persistentDataPath = folder;
			Application.temporaryCachePath = Path.Combine(folder, "cache");
			Directory.CreateDirectory(Application.temporaryCachePath);
			Application.quitRequested = false;
			Time.reset();
			Input.reset();
			PlayerPrefs.reset();
			Screen.reset();
			AndroidJavaObject.reset();
			GoogleAnalyticsV4.Screens.Clear();
			Random.InitState(12345);
		}

		/// <summary>Runs one frame of dt seconds (scaled by Time.timeScale for game time).</summary>
		public static void Frame(float dt = 1f / 30)
		{
			Time.advance(dt);
			startPending();
			// FixedUpdate runs exactly once each frame here, whatever dt is, unlike Unity, which
			// runs it zero or more times a frame at Time.fixedDeltaTime; inside it, Time.deltaTime
			// is the frame's dt rather than the fixed step.
			call("FixedUpdate");
			call("Update");
			stepCoroutines(false);
			call("LateUpdate");
			stepCoroutines(true);
			foreach (GameObject go in _destroyQueue.ToArray()) destroyNow(go);
			_destroyQueue.Clear();
			if (_pendingScene != null) loadScene();
			Input.endFrame();
		}

		/// <summary>Runs frames until that much game time (unscaled when the time scale is 0) has passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
			for (int i = 0; i < frames; i++) Frame(dt);
		}

		/// <summary>Runs frames until done() is true; false when maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames = 2000, float dt = 1f / 30)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Frame(dt);
				if (i % 10 == 9) System.Threading.Thread.Sleep(1);
			}
			return done();
		}

		/// <summary>Defers Awake and OnEnable of what is made inside the block to its end, as a scene load does.</summary>
		public static IDisposable Building()
		{
			_deferDepth++;
			return new Block();
		}

		private sealed class Block : IDisposable
		{
			private bool _disposed;
			public void Dispose()
			{
				if (_disposed) return;
				_disposed = true;
				if (--_deferDepth > 0) return;
				MonoBehaviour[] list = _deferred.ToArray();
				_deferred.Clear();
				foreach (MonoBehaviour mb in list)
				{
					if (!mb._destroyed && !mb._awoken && mb.gameObject.activeInHierarchy && !isPrefab(mb.gameObject)) awake(mb);
				}
			}
		}

		/// <summary>Marks an object tree as a prefab: an asset that only Instantiate copies; it never runs.</summary>
		public static GameObject Prefab(GameObject go)
		{
			_prefabs.Add(go);
			return go;
		}

		/// <summary>Sets a field (private or inherited too) as a scene file would.</summary>
		public static void Set(object target, string field, object value)
		{
			FieldInfo f = findField(target.GetType(), field);
			if (f == null) throw new MissingFieldException(target.GetType().Name, field);
			f.SetValue(target, value);
		}

		public static T Get<T>(object target, string field)
		{
			FieldInfo f = findField(target.GetType(), field);
			if (f == null) throw new MissingFieldException(target.GetType().Name, field);
			return (T)f.GetValue(target);
		}

		private static FieldInfo findField(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}

		// ------------------------------------------------------------------ objects

		internal static void Register(GameObject go) { _objects.Add(go); }

		internal static bool isPrefab(GameObject go) { return _prefabs.Count > 0 && _prefabs.Contains(go.transform.root.gameObject); }

		// all: inactive objects and prefabs too, as Resources.FindObjectsOfTypeAll finds assets.
		internal static IEnumerable<Object> Find(Type type, bool all)
		{
			foreach (GameObject go in _objects.ToArray())
			{
				if (go._destroyed) continue;
				if (!all && (isPrefab(go) || !go.activeInHierarchy)) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
				foreach (Component c in go._components.ToArray())
				{
					if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go._components.Add(c);
			fillBlanks(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isPrefab(go))
			{
				if (_deferDepth > 0) _deferred.Add(mb);
				else if (go.activeInHierarchy) awake(mb);
			}
			return c;
		}

		// A scene would have wired these; an unwired engine field gets a blank object or asset.
		private static void fillBlanks(Component c)
		{
			Assembly engine = typeof(Host).Assembly;
			for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A public or [SerializeField] field of an engine type that is still null gets
					// a new child object or a blank asset here, unlike Unity, where an unassigned
					// reference stays null; TextAsset and abstract types are left null.
					if (!isSerialized(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.Assembly != engine || ft.IsAbstract) continue;
					if (ft == typeof(GameObject))
					{
						f.SetValue(c, child(c, f.Name));
					}
					else if (typeof(Component).IsAssignableFrom(ft))
					{
						f.SetValue(c, child(c, f.Name).AddComponent(ft));
					}
					else if (typeof(Object).IsAssignableFrom(ft) && ft != typeof(TextAsset))
					{
						Object asset = (Object)Activator.CreateInstance(ft, true);
						asset.name = f.Name;
						f.SetValue(c, asset);
					}
				}
			}
		}

		private static GameObject child(Component c, string name)
		{
			GameObject go = new GameObject(name);
			go.layer = c.gameObject.layer;
			go.transform.SetParent(c.transform, false);
			return go;
		}

		private static bool isSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go._activeSelf == value) return;
			bool was = go.activeInHierarchy;
			go._activeSelf = value;
			HierarchyChanged(go, was);
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (wasActive == now || isPrefab(go)) return;
			if (now) activate(go);
			else deactivate(go);
		}

		private static void activate(GameObject go)
		{
			if (!go._activeSelf) return;
			// A child that the parent's OnEnable activates has had its own callbacks already.
			List<Transform> children = go.transform._children.FindAll(t => t.gameObject._activeSelf);
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed || (_deferDepth > 0 && _deferred.Contains(mb))) continue;
				if (!go.activeInHierarchy) return;
				awake(mb);
			}
			if (!go.activeInHierarchy) return;
			foreach (Transform t in children) activate(t.gameObject);
		}

		private static void deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed) continue;
				mb.StopAllCoroutines();
				if (mb._awoken && mb._enabled) invoke(mb, "OnDisable");
			}
			foreach (Transform t in go.transform._children.ToArray())
			{
				if (t.gameObject._activeSelf) deactivate(t.gameObject);
			}
		}

		private static void awake(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				invoke(mb, "Awake");
			}
			else if (!mb._enabled) return;
			if (mb._enabled && !mb._destroyed && mb.gameObject.activeInHierarchy) invoke(mb, "OnEnable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb._awoken || !mb.gameObject.activeInHierarchy) return;
			invoke(mb, mb._enabled ? "OnEnable" : "OnDisable");
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (immediate) destroyNow(go);
				else if (!go._pendingDestroy) { go._pendingDestroy = true; _destroyQueue.Add(go); }
				return;
			}
			Component c = obj as Component;
			// A component is removed and gets OnDisable and OnDestroy at once here, even when
			// immediate is false, unlike Unity, which delays destroying a component until the end
			// of the frame.
			if (c != null && !(c is Transform))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb.StopAllCoroutines();
					if (mb._awoken && mb._enabled && mb.gameObject.activeInHierarchy) invoke(mb, "OnDisable");
					if (mb._awoken) invoke(mb, "OnDestroy");
				}
				c._destroyed = true;
				c.gameObject._components.Remove(c);
				return;
			}
			// A Transform, like an asset, is only marked destroyed here and stays on its object,
			// unlike Unity, which refuses to destroy a Transform and logs an error.
			obj._destroyed = true;
		}

		private static void destroyNow(GameObject go)
		{
			if (go._destroyed) return;
			if (go.activeInHierarchy) deactivate(go);
			destroyTree(go);
			if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
			go.transform._parent = null;
		}

		private static void destroyTree(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb._awoken && !mb._destroyed) invoke(mb, "OnDestroy");
				c._destroyed = true;
			}
			foreach (Transform t in go.transform._children.ToArray()) destroyTree(t.gameObject);
			go._destroyed = true;
			_objects.Remove(go);
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.cloneAsset();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject dst;
			using (Building())
			{
				dst = cloneTree(src, map, pairs);
				dst.name = src.name + "(Clone)";
				if (parent != null)
				{
					dst.transform._parent = parent;
					parent._children.Add(dst.transform);
				}
				else
				{
					dst.transform.position = src.transform.position;
					dst.transform.rotation = src.transform.rotation;
				}
				foreach (KeyValuePair<Component, Component> p in pairs) copyFields(p.Key, p.Value, map);
			}
			return original is GameObject ? (Object)dst : map[original];
		}

		private static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst._activeSelf = src._activeSelf;
			dst.layer = src.layer;
			map[src] = dst;
			map[src.transform] = dst.transform;
			copyTransform(src.transform, dst.transform);
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = dst;
				dst._components.Add(n);
				if (c is Behaviour) ((Behaviour)n)._enabled = ((Behaviour)c)._enabled;
				if (n is MonoBehaviour) _deferred.Add((MonoBehaviour)n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform t in src.transform._children)
			{
				GameObject child = cloneTree(t.gameObject, map, pairs);
				child.transform._parent = dst.transform;
				dst.transform._children.Add(child.transform);
			}
			return dst;
		}

		private static void copyTransform(Transform s, Transform d)
		{
			d.localPosition = s.localPosition;
			d.localRotation = s.localRotation;
			d.localEulerAngles = s.localEulerAngles;
			d.localScale = s.localScale;
			RectTransform rs = s as RectTransform, rd = d as RectTransform;
			if (rs != null && rd != null)
			{
				rd.sizeDelta = rs.sizeDelta;
				rd.pivot = rs.pivot;
			}
		}

		private static void copyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Host).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t.Assembly != engine && !isSerialized(f)) continue;
					if (f.IsInitOnly) continue;
					f.SetValue(dst, remap(f.GetValue(src), map));
				}
			}
		}

		private static object remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = value as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object e in list) copy.Add(remap(e, map));
				return copy;
			}
			return value;
		}

		// ------------------------------------------------------------------ the loop

		private static IEnumerable<MonoBehaviour> running()
		{
			foreach (GameObject go in _objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy || isPrefab(go)) continue;
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb._destroyed && mb._enabled && mb._awoken) yield return mb;
				}
			}
		}

		private static void startPending()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in running())
				{
					if (mb._started || mb._destroyed || !mb.isActiveAndEnabled) continue;
					mb._started = true;
					any = true;
					object r = invoke(mb, "Start");
					if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
				}
				if (!any) break;
			}
		}

		private static void call(string method)
		{
			foreach (MonoBehaviour mb in running())
			{
				if (mb._started && mb.isActiveAndEnabled) invoke(mb, method);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				}
			}
			_methods[key] = m;
			return m;
		}

		private static object invoke(MonoBehaviour mb, string method)
		{
			MethodInfo m = FindMethod(mb.GetType(), method);
			if (m == null || m.GetParameters().Length != 0) return null;
			try
			{
				return m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// ------------------------------------------------------------------ coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			owner._coroutines.Add(c);
			_coroutines.Add(c);
			advance(c);
			return c;
		}

		private static void stepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c._done || c._owner._destroyed) continue;
				if ((c._waitFor is WaitForEndOfFrame) != endOfFrame) continue;
				if (c._readyFrame > Time.frameCount) continue;
				if (!ready(c)) continue;
				advance(c);
			}
			_coroutines.RemoveAll(c => c._done || c._owner._destroyed);
		}

		private static bool ready(Coroutine c)
		{
			object w = c._waitFor;
			if (w is WaitForSecondsRealtime) return Time.unscaledTime >= c._waitUntil - 1e-5f;
			if (w is WaitForSeconds) return Time.time >= c._waitUntil - 1e-5f;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is Coroutine) return ((Coroutine)w)._done;
			return true;
		}

		private static void advance(Coroutine c)
		{
			while (!c._done)
			{
				if (c._stack.Count == 0) { finish(c); return; }
				IEnumerator e = c._stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					finish(c);
					return;
				}
				if (c._done) return;
				if (!more)
				{
					c._stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					c._stack.Push((IEnumerator)y);
					continue;
				}
				c._waitFor = y;
				c._readyFrame = Time.frameCount + 1;
				if (y is WaitForSecondsRealtime) c._waitUntil = Time.unscaledTime + ((WaitForSecondsRealtime)y).waitTime;
				else if (y is WaitForSeconds) c._waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		private static void finish(Coroutine c)
		{
			c._done = true;
			c._owner._coroutines.Remove(c);
		}

		// ------------------------------------------------------------------ scenes

		private static void loadScene()
		{
			string name = _pendingScene;
			_pendingScene = null;
			foreach (GameObject go in _objects.ToArray())
			{
				if (!go._destroyed && go.transform._parent == null && !go._dontDestroy) destroyNow(go);
			}
			SceneManager._active = new Scene(name);
			Time.timeSinceLevelLoad = 0f;
			SceneManager.raiseLoaded(SceneManager._active);
		}
	}
}
