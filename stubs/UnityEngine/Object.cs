// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour): headless, driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	/// <summary>Base of everything the engine owns. A destroyed object compares equal to null and is false as a bool.</summary>
	public class Object {
		private string _name;
		internal bool _dead;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		internal static bool alive(Object o) => !(o is null) && !o._dead;

		public static implicit operator bool(Object o) => alive(o);

		public static bool operator ==(Object a, Object b) {
			bool aAlive = alive(a), bAlive = alive(b);
			if (!aAlive || !bAlive) {
				return !aAlive && !bAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => other is Object o ? this == o : (other == null && !alive(this));

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => _name;

		internal Object shallowCopy() => (Object)MemberwiseClone();

		/// <summary>Deep-copies what a clone must not share with its original.</summary>
		internal virtual void onCloned() {}

		public static Object Instantiate(Object original) {
			if (original is null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			return Engine.instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			if (original is null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			return Engine.instantiate(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		/// <summary>Destroys at the end of the frame. A GameObject takes its children with it; a Component is removed from its object.</summary>
		public static void Destroy(Object obj) {
			// No overload takes a delay, and DestroyImmediate does not exist here, unlike Unity.
			// Every destruction is handed to Engine.queueDestroy.
			if (!alive(obj)) {
				return;
			}
			if (obj is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + ((Transform)obj).gameObject.name + "'.");
				return;
			}
			Engine.queueDestroy(obj);
		}

		/// <summary>Keeps the root of the object's hierarchy across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (alive(go)) {
				go.transform.root.gameObject._kept = true;
			}
		}

		/// <summary>
		/// Only components of active objects are searched here. A GameObject type therefore finds
		/// nothing, while Unity's FindObjectOfType can return a GameObject.
		/// </summary>
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.AllObjects) {
				if (go.activeInHierarchy) {
					Component c = go.GetComponent(type);
					if (!(c is null)) {
						return c;
					}
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _prefab;
		internal bool _kept;
		private string _tag = "Untagged";

		public GameObject() : this("New Game Object") {}

		public GameObject(string name) : this(name, (Type[])null) {}

		public GameObject(string name, params Type[] components) {
			this.name = name;
			bool rect = components != null && Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
			_attachTransform(rect ? new RectTransform() : new Transform());
			Engine.register(this);
			if (components != null) {
				foreach (Type t in components) {
					if (!typeof(Transform).IsAssignableFrom(t)) {
						AddComponent(t);
					}
				}
			}
		}

		internal GameObject(string name, Transform transform) {
			this.name = name;
			_attachTransform(transform);
		}

		private void _attachTransform(Transform t) {
			t._gameObject = this;
			_transform = t;
			_components.Add(t);
		}

		public Transform transform => _transform;

		public GameObject gameObject => this;

		public string tag {
			get { return _tag; }
			// Any string is accepted here, and null becomes Untagged. Unity throws for a tag that
			// is not defined in the project's tag list.
			set { _tag = value ?? "Untagged"; }
		}

		public bool CompareTag(string tag) => _tag == tag;

		public bool activeSelf => _activeSelf;

		/// <summary>Active along the whole parent chain; objects made into prefabs never are.</summary>
		public bool activeInHierarchy => !_prefab && activeChain;

		internal bool activeChain {
			get {
				for (Transform t = _transform; !(t is null); t = t._parent) {
					if (!t._gameObject._activeSelf) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (_activeSelf == value) {
				return;
			}
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (wasActive != activeInHierarchy) {
				Engine.refreshTree(this);
			}
		}

		public T GetComponent<T>() {
			foreach (Component c in _components) {
				if (c is T t) {
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in _components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		/// <summary>Matches the component's class by simple or full name, its own or any base class's.</summary>
		public Component GetComponent(string type) {
			foreach (Component c in _components) {
				for (Type t = c.GetType(); t != null; t = t.BaseType) {
					if (t.Name == type || t.FullName == type) {
						return c;
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in _components) {
				if (c is T t) {
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = _collect<T>(includeInactive, true);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive) => _collect<T>(includeInactive, false);

		private T[] _collect<T>(bool includeInactive, bool firstOnly) {
			List<T> found = new List<T>();
			if (includeInactive || activeChain) {
				_collectFrom(this, includeInactive, firstOnly, found);
			}
			return found.ToArray();
		}

		private static void _collectFrom<T>(GameObject go, bool includeInactive, bool firstOnly, List<T> found) {
			foreach (Component c in go._components) {
				if (c is T t) {
					found.Add(t);
					if (firstOnly) {
						return;
					}
				}
			}
			foreach (Transform child in go._transform._children) {
				if (firstOnly && found.Count > 0) {
					return;
				}
				if (includeInactive || child._gameObject._activeSelf) {
					_collectFrom(child._gameObject, includeInactive, firstOnly, found);
				}
			}
		}

		public T GetComponentInParent<T>() {
			for (Transform t = _transform; !(t is null); t = t._parent) {
				T c = t._gameObject.GetComponent<T>();
				if (c != null) {
					return c;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Outside a scene builder, a component added to an active object gets Awake and OnEnable at once.</summary>
		public Component AddComponent(Type type) {
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) {
				Debug.LogError("AddComponent: '" + type.Name + "' is not a component type.");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type == typeof(RectTransform) && !(_transform is RectTransform)) {
					_transform.replaceWith(new RectTransform());
				}
				return _transform;
			}
			// RequireComponent and DisallowMultipleComponent on the added class are not honoured
			// here. Unity adds the required components first and refuses a second copy of a
			// disallowed one.
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			Engine.refresh(c);
			return c;
		}

		internal void replaceTransform(Transform old, Transform replacement) {
			replacement._gameObject = this;
			_components[_components.IndexOf(old)] = replacement;
			_transform = replacement;
		}

		/// <summary>An active object by name, or by a path "a/b" from a root object.</summary>
		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name)) {
				return null;
			}
			if (name.IndexOf('/') < 0) {
				foreach (GameObject go in Engine.AllObjects) {
					if (go.name == name && go.activeInHierarchy) {
						return go;
					}
				}
				return null;
			}
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in Engine.Roots) {
				if (root.name != first) {
					continue;
				}
				Transform t = slash < 0 ? root._transform : root._transform.Find(path.Substring(slash + 1));
				if (!(t is null) && t._gameObject.activeInHierarchy) {
					return t._gameObject;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) {
			foreach (GameObject go in Engine.AllObjects) {
				if (go._tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

		/// <summary>Calls the named method (public or not, with no parameter or one) on every MonoBehaviour of the object.</summary>
		public void SendMessage(string methodName, object value = null) {
			bool received = false;
			foreach (Component c in _components.ToArray()) {
				if (c is MonoBehaviour && Engine.sendMessage(c, methodName, value)) {
					received = true;
				}
			}
			if (!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object {
		internal GameObject _gameObject;
		internal bool _awoken;
		internal bool _live;
		internal bool _started;

		public GameObject gameObject => _gameObject;

		public Transform transform => _gameObject?._transform;

		public override string name {
			get { return _gameObject?.name; }
			set {
				if (!(_gameObject is null)) {
					_gameObject.name = value;
				}
			}
		}

		public string tag {
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

		internal virtual bool enabledFlag => true;

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public Component GetComponent(string type) => _gameObject.GetComponent(type);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

		public void SendMessage(string methodName, object value = null) => _gameObject.SendMessage(methodName, value);

		public override string ToString() => name;
	}

	public class Behaviour : Component {
		internal bool _enabled = true;

		/// <summary>Changing it sends OnEnable/OnDisable when the object is active in the hierarchy.</summary>
		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled != value) {
					_enabled = value;
					Engine.refresh(this);
				}
			}
		}

		internal override bool enabledFlag => _enabled;

		public bool isActiveAndEnabled => _enabled && !(_gameObject is null) && _gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>
		/// Unity's StartCoroutine by method name, Invoke and InvokeRepeating have no counterpart in
		/// this stub. Only IEnumerator coroutines run.
		/// </summary>
		internal List<Coroutine> _coroutines = new List<Coroutine>();

		/// <summary>Runs the routine at once up to its first yield; it then resumes after Update each frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.startCoroutine(this, routine);

		public void StopCoroutine(Coroutine routine) => Engine.stopCoroutine(routine);

		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in _coroutines.ToArray()) {
				if (ReferenceEquals(c._routine, routine)) {
					Engine.stopCoroutine(c);
				}
			}
		}

		public void StopAllCoroutines() => Engine.stopAllCoroutines(this);

		internal override void onCloned() {
			_coroutines = new List<Coroutine>();
		}
	}
}
