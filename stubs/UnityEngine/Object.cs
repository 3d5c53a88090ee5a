/*
 * Stand-in for the Unity engine: the object model. Object (a destroyed one compares equal to
 * null, as in Unity), GameObject with its components and activation, Component, Transform and
 * RectTransform (parent, children, local and world position, rotation, scale), Behaviour and
 * MonoBehaviour with Unity's life cycle and coroutines. The frame loop that drives them is Host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Holds the object tree in managed lists, with each GameObject keeping its components and each
	/// Transform its children, and hands instantiation, destruction, activation, added components,
	/// searches and coroutine start-up to Host.
	/// </summary>
	public class Object
	{
		private static int _nextId = 1;
		private readonly int _id = _nextId++;
		internal bool _destroyed;
		internal bool _pendingDestroy;
		private string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		internal Object cloneAsset() { return (Object)MemberwiseClone(); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a._destroyed;
			bool bNull = (object)b == null || b._destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o == null); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return _id; }
		/// <summary>
		/// Returns the name alone, unlike Unity, whose ToString also appends the type in
		/// parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Host.Instantiate(original, parent); }

		public static void Destroy(Object obj) { Host.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Host.Destroy(obj, true); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object silently marks its root here, while Unity warns that
			// DontDestroyOnLoad works only on root objects.
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Host.Find(typeof(T), false)) return (T)o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Host.Find(typeof(T), false)) list.Add((T)o);
			return list.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroy;
		private readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Each new object gets a RectTransform, unlike Unity, where a plain GameObject gets a
			// Transform.
			_transform = new RectTransform();
			_transform.gameObject = this;
			_components.Add(_transform);
			Host.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Accepts any value, unlike Unity, which rejects layers outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { Host.SetActive(this, value); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Host.AddComponent(this, type); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			collect(this, includeInactive, list);
			return list.ToArray();
		}
		private static void collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go._components) if (!c._destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform child in go.transform._children.ToArray()) collect(child.gameObject, includeInactive, list);
		}
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in _components.ToArray())
			{
				if (c._destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = Host.FindMethod(c.GetType(), methodName);
				// A missing receiver passes silently here, unlike Unity's default, which logs an
				// error when no component receives the message.
				if (m == null) continue;
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		/// <summary>
		/// Compares whole names only, while Unity also reads a name containing '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (Object o in Host.Find(typeof(GameObject), false)) if (o.name == name) return (GameObject)o;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;
		private Vector3? _localEuler;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == (object)_parent) return;
			Vector3 wp = position;
			Quaternion wr = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (_parent != null) _parent._children.Remove(this);
			_parent = p;
			if (p != null) p._children.Add(this);
			// Only position and rotation are restored, whereas Unity's worldPositionStays also
			// adjusts localScale to keep the world scale.
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
			}
			Host.HierarchyChanged(gameObject, wasActive);
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; _localEuler = null; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles
		{
			get
			{
				if (_localEuler.HasValue) return _localEuler.Value;
				return _localRotation.eulerAngles;
			}
			set
			{
				_localRotation = Quaternion.Euler(value);
				_localEuler = new Vector3(wrap(value.x), wrap(value.y), wrap(value.z));
			}
		}
		private static float wrap(float a) { a %= 360f; if (a < 0f) a += 360f; return a; }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles
		{
			get { return _parent == null ? localEulerAngles : rotation.eulerAngles; }
			set { if (_parent == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
		}
		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (local - _localPosition);
			return new Vector3(div(v.x, _localScale.x), div(v.y, _localScale.y), div(v.z, _localScale.z));
		}
		private static float div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulers)
		{
			Vector3? keep = _localEuler;
			localRotation = _localRotation * Quaternion.Euler(eulers);
			// A turn about one axis of a rotation about that axis alone keeps the Euler angles readable.
			if (keep.HasValue)
			{
				Vector3 k = keep.Value;
				if ((eulers.y == 0f && eulers.z == 0f && k.y == 0f && k.z == 0f) ||
					(eulers.x == 0f && eulers.z == 0f && k.x == 0f && k.z == 0f) ||
					(eulers.x == 0f && eulers.y == 0f && k.x == 0f && k.y == 0f))
				{
					_localEuler = new Vector3(wrap(k.x + eulers.x), wrap(k.y + eulers.y), wrap(k.z + eulers.z));
				}
			}
		}
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Maps straight to the x and y of localPosition, while Unity measures anchoredPosition
		/// from the anchors, so the two agree only for some anchor setups.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// A stored value only, unlike Unity, where offsetMin is tied to the anchored position and
		/// the size.
		/// </summary>
		public Vector2 offsetMin { get; set; }
		public Rect rect
		{
			get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); }
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Host.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal readonly string _methodName;
		internal object _waitFor;
		internal float _waitUntil;
		internal int _readyFrame;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			_owner = owner;
			_stack.Push(routine);
			_methodName = methodName;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)Host.FindMethod(GetType(), methodName).Invoke(this, null);
			return Host.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in _coroutines) if (c._methodName == methodName) c._done = true;
			_coroutines.RemoveAll(c => c._done);
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in _coroutines) c._done = true;
			_coroutines.Clear();
		}
	}
}
