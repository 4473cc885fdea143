// Stand-in for the Unity engine's player loop: scenes, lifecycle messages, the frame loop and host input, all headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {

	/// <summary>
	/// The host's handle on the engine (the Player and tests call it). Scenes are builders registered by name;
	/// Frame() advances game time by frameTime and runs one frame.
	/// </summary>
	public static class Engine {
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<GameObject> _prefabs = new List<GameObject>();
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static string _pendingLevel;
		private static bool _building;
		private static string _prefsPath;
		private static string _resourcesPath;

		internal static double _time;
		internal static int _frame;

		/// <summary>Game seconds per frame.</summary>
		public static float frameTime = 1f / 30f;

		/// <summary>When set, exceptions thrown by scripts are logged with their stack trace.</summary>
		public static bool logStackTraces;

		/// <summary>Set by Application.Quit(); the host decides what to do with it.</summary>
		public static bool quitRequested;

		/// <summary>Raised at the end of Reset(); stand-ins with static state clear it here.</summary>
		public static event Action OnReset;

		public static string prefsPath {
			get { return _prefsPath ?? System.IO.Path.Combine(AppContext.BaseDirectory, "playerprefs.json"); }
			set {
				_prefsPath = value;
				PlayerPrefs.unload();
			}
		}

		public static string resourcesPath {
			get { return _resourcesPath ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set {
				_resourcesPath = value;
				Resources.clearCache();
			}
		}

		/// <summary>Scene and kept objects in creation order; prefabs are not among them.</summary>
		public static IEnumerable<GameObject> AllObjects => _objects.ToArray();

		public static IEnumerable<GameObject> Roots => _objects.FindAll(go => go._transform._parent is null);

		// ---- scenes ----

		public static void RegisterScene(string name, Action build) {
			_scenes[name] = build;
		}

		public static void Boot(string scene) {
			if (!_scenes.ContainsKey(scene)) {
				Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been registered.");
				return;
			}
			loadNow(scene);
		}

		internal static bool hasScene(string name) => name != null && _scenes.ContainsKey(name);

		internal static void requestLoad(string name) {
			_pendingLevel = name;
		}

		/// <summary>
		/// Destroys the roots that are not kept, runs the builder (no Awake/OnEnable while it wires objects),
		/// then sends Awake and OnEnable, component by component in creation order, to everything active.
		/// </summary>
		private static void loadNow(string name) {
			foreach (GameObject root in _objects.ToArray()) {
				if (root._transform._parent is null && !root._kept) {
					destroyNow(root);
				}
			}
			Application._loadedLevelName = name;
			_building = true;
			try {
				_scenes[name]();
			} finally {
				_building = false;
			}
			foreach (GameObject go in _objects.ToArray()) {
				foreach (Component c in go._components.ToArray()) {
					refresh(c);
				}
			}
		}

		/// <summary>Turns a built object tree into a prefab asset: out of the scene, no lifecycle, kept across loads.</summary>
		public static GameObject MakePrefab(GameObject go) {
			if (!Object.alive(go)) {
				return go;
			}
			go._transform.SetParent(null, false);
			foreach (GameObject g in subtree(go)) {
				g._prefab = true;
				_objects.Remove(g);
				foreach (Component c in g._components) {
					c._live = false;
					if (c is MonoBehaviour mb) {
						stopAllCoroutines(mb);
					}
				}
			}
			_prefabs.Add(go);
			return go;
		}

		// ---- frame loop ----

		/// <summary>
		/// One frame: Start for pending components, Update, coroutines, animators, 2D triggers, LateUpdate,
		/// OnGUI, then end of frame (WaitForEndOfFrame, deferred Destroy, a pending LoadLevel).
		/// </summary>
		public static void Frame() {
			_frame++;
			_time += frameTime;
			runStarts();
			sendToLive("Update");
			Coroutine.resumeAll();
			foreach (Animator a in liveComponents<Animator>()) {
				a.tick(frameTime);
			}
			Physics2DContacts.step();
			sendToLive("LateUpdate");
			sendToLive("OnGUI");
			Coroutine.resumeEndOfFrame();
			processDestroyQueue();
			if (_pendingLevel != null) {
				string level = _pendingLevel;
				_pendingLevel = null;
				loadNow(level);
			}
		}

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void Wait(float seconds) {
			double end = _time + seconds - 1e-6;
			while (_time < end) {
				Frame();
			}
		}

		private static void runStarts() {
			while (_pendingStart.Count > 0) {
				MonoBehaviour[] batch = _pendingStart.ToArray();
				_pendingStart.Clear();
				foreach (MonoBehaviour mb in batch) {
					if (mb._dead || mb._started || !mb._live) {
						continue;
					}
					mb._started = true;
					if (call(mb, "Start", null, false) is IEnumerator routine) {
						startCoroutine(mb, routine);
					}
				}
			}
		}

		private static void sendToLive(string message) {
			foreach (GameObject go in _objects.ToArray()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go._components.ToArray()) {
					if (c is MonoBehaviour && c._live && c._started && !c._dead) {
						call(c, message, null, false);
					}
				}
			}
		}

		/// <summary>Enabled components on active scene objects; with onlyLive, only those that had OnEnable.</summary>
		internal static List<T> liveComponents<T>(bool onlyLive = true) where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject go in _objects) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go._components) {
					if (c is T t && !c._dead && (onlyLive ? c._live : c.enabledFlag)) {
						found.Add(t);
					}
				}
			}
			return found;
		}

		/// <summary>Sends OnApplicationQuit to the scripts of active objects.</summary>
		public static void Quit() {
			sendToActive("OnApplicationQuit", null, false);
		}

		/// <summary>Sends OnApplicationPause(paused) to the scripts of active objects.</summary>
		public static void ApplicationPause(bool paused) {
			sendToActive("OnApplicationPause", paused, true);
		}

		private static void sendToActive(string message, object arg, bool hasArg) {
			foreach (GameObject go in _objects.ToArray()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go._components.ToArray()) {
					if (c is MonoBehaviour && c._awoken && !c._dead) {
						call(c, message, arg, hasArg);
					}
				}
			}
		}

		/// <summary>
		/// Destroys every object (kept ones and prefabs too, with OnDestroy), forgets the scenes, sets Time.time to 0,
		/// reloads PlayerPrefs from prefsPath and raises OnReset.
		/// </summary>
		public static void Reset() {
			for (int pass = 0; pass < 10 && _objects.Count > 0; pass++) {
				foreach (GameObject go in _objects.ToArray()) {
					destroyNow(go.transform.root.gameObject);
				}
			}
			foreach (GameObject prefab in _prefabs.ToArray()) {
				foreach (GameObject g in subtree(prefab)) {
					markDead(g);
				}
			}
			_objects.Clear();
			_prefabs.Clear();
			_scenes.Clear();
			_pendingStart.Clear();
			_destroyQueue.Clear();
			Coroutine.clearAll();
			Physics2DContacts.clear();
			_pendingLevel = null;
			_building = false;
			_time = 0;
			_frame = 0;
			quitRequested = false;
			Application._loadedLevelName = "";
			Input.mousePosition = Vector3.zero;
			Random.InitState(0);
			InputField.clearFocus();
			Resources.clearCache();
			PlayerPrefs.unload();
			OnReset?.Invoke();
		}

		// ---- lifecycle ----

		internal static void register(GameObject go) {
			_objects.Add(go);
		}

		internal static List<GameObject> subtree(GameObject go) {
			List<GameObject> list = new List<GameObject>();
			addSubtree(go, list);
			return list;
		}

		private static void addSubtree(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go._transform._children) {
				addSubtree(child._gameObject, list);
			}
		}

		internal static void refreshTree(GameObject go) {
			foreach (GameObject g in subtree(go)) {
				foreach (Component c in g._components.ToArray()) {
					refresh(c);
				}
			}
		}

		/// <summary>
		/// Brings one component in line with its object's state: Awake the first time the object is active,
		/// OnEnable/OnDisable as it goes live or not; an inactive object's coroutines stop. Inside a scene
		/// builder only deactivation happens.
		/// </summary>
		internal static void refresh(Component c) {
			if (c._dead || c._gameObject is null) {
				return;
			}
			GameObject go = c._gameObject;
			if (!go.activeInHierarchy) {
				if (c._live) {
					c._live = false;
					call(c, "OnDisable", null, false);
				}
				if (c is MonoBehaviour stopped) {
					stopAllCoroutines(stopped);
				}
				return;
			}
			if (_building) {
				return;
			}
			if (!c._awoken) {
				c._awoken = true;
				call(c, "Awake", null, false);
				if (c._dead || !go.activeInHierarchy) {
					return;
				}
			}
			if (c.enabledFlag && !c._live) {
				c._live = true;
				call(c, "OnEnable", null, false);
				if (c is MonoBehaviour mb && !mb._started) {
					_pendingStart.Add(mb);
				}
			} else if (!c.enabledFlag && c._live) {
				c._live = false;
				call(c, "OnDisable", null, false);
			}
		}

		internal static void queueDestroy(Object obj) {
			if (!_destroyQueue.Contains(obj)) {
				_destroyQueue.Add(obj);
			}
		}

		private static void processDestroyQueue() {
			while (_destroyQueue.Count > 0) {
				Object[] batch = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object obj in batch) {
					if (obj._dead) {
						continue;
					}
					if (obj is GameObject go) {
						destroyNow(go);
					} else if (obj is Component c) {
						destroyComponent(c);
					} else {
						obj._dead = true;
					}
				}
			}
		}

		private static void destroyNow(GameObject go) {
			if (go._dead) {
				return;
			}
			List<GameObject> tree = subtree(go);
			foreach (GameObject g in tree) {
				foreach (Component c in g._components.ToArray()) {
					if (c._live && !c._dead) {
						c._live = false;
						call(c, "OnDisable", null, false);
					}
				}
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g._components.ToArray()) {
					if (c._awoken && !c._dead) {
						call(c, "OnDestroy", null, false);
					}
				}
			}
			go._transform._parent?._children.Remove(go._transform);
			go._transform._parent = null;
			foreach (GameObject g in tree) {
				markDead(g);
			}
		}

		private static void markDead(GameObject g) {
			foreach (Component c in g._components) {
				c._dead = true;
				c._live = false;
				if (c is MonoBehaviour mb) {
					stopAllCoroutines(mb);
				}
			}
			g._dead = true;
			_objects.Remove(g);
			_prefabs.Remove(g);
		}

		private static void destroyComponent(Component c) {
			if (c._live) {
				c._live = false;
				call(c, "OnDisable", null, false);
			}
			if (c._awoken) {
				call(c, "OnDestroy", null, false);
			}
			c._gameObject?._components.Remove(c);
			c._dead = true;
			if (c is MonoBehaviour mb) {
				stopAllCoroutines(mb);
			}
		}

		// ---- messages ----

		private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The most derived instance method of that name and parameter count, public or not.</summary>
		internal static MethodInfo findMethod(Type type, string name, int parameters) {
			var key = (type, name, parameters);
			if (_methods.TryGetValue(key, out MethodInfo found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters) {
						found = m;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			_methods[key] = found;
			return found;
		}

		/// <summary>Calls a message; with hasArg the one-parameter form is preferred, else the parameterless one. Exceptions are logged.</summary>
		internal static object call(Component c, string message, object arg, bool hasArg) {
			Type type = c.GetType();
			MethodInfo m = hasArg ? findMethod(type, message, 1) : null;
			object[] args = null;
			if (m != null) {
				args = new object[] { arg };
			} else {
				m = findMethod(type, message, 0);
			}
			if (m == null) {
				return null;
			}
			return invoke(m, c, args);
		}

		internal static object invoke(MethodInfo m, object target, object[] args) {
			try {
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Debug.LogException(e);
				return null;
			}
		}

		internal static bool sendMessage(Component c, string methodName, object value) {
			MethodInfo m = findMethod(c.GetType(), methodName, 1);
			if (m != null && (value != null || findMethod(c.GetType(), methodName, 0) == null)) {
				invoke(m, c, new object[] { value });
				return true;
			}
			m = findMethod(c.GetType(), methodName, 0);
			if (m != null) {
				invoke(m, c, null);
				return true;
			}
			return false;
		}

		// ---- coroutines ----

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) {
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (!Object.alive(owner) || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner?.name + "' is inactive!");
				return null;
			}
			return Coroutine.start(owner, routine, false);
		}

		internal static void stopCoroutine(Coroutine co) {
			co?.stop();
		}

		internal static void stopAllCoroutines(MonoBehaviour mb) {
			if (mb._coroutines.Count == 0) {
				return;
			}
			foreach (Coroutine co in mb._coroutines.ToArray()) {
				co.stop();
			}
		}

		// ---- instantiate ----

		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if (original is GameObject go) {
				return cloneTree(go, position, rotation, out _);
			}
			if (original is Component component) {
				cloneTree(component._gameObject, position, rotation, out Dictionary<object, object> map);
				return (Object)map[component];
			}
			Object copy = original.shallowCopy();
			copy._dead = false;
			copy.name = original.name + "(Clone)";
			copy.onCloned();
			return copy;
		}

		/// <summary>
		/// Copies the tree and its components, then points references into the original tree at the copies
		/// (references elsewhere stay). The copy gets Awake/OnEnable unless a scene builder is running.
		/// </summary>
		private static GameObject cloneTree(GameObject src, Vector3? position, Quaternion? rotation, out Dictionary<object, object> map) {
			map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject root = cloneObject(src, null, map, copies);
			root.name = src.name + "(Clone)";
			if (position.HasValue) {
				root._transform.position = position.Value;
			}
			if (rotation.HasValue) {
				root._transform.rotation = rotation.Value;
			}
			foreach (Component copy in copies) {
				Cloning.remap(copy, map);
			}
			refreshTree(root);
			return root;
		}

		private static GameObject cloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> copies) {
			Transform t = (Transform)Activator.CreateInstance(src._transform.GetType(), true);
			t.copyFrom(src._transform);
			GameObject go = new GameObject(src.name, t);
			go.tag = src.tag;
			go._activeSelf = src._activeSelf;
			register(go);
			map[src] = go;
			map[src._transform] = t;
			if (!(parent is null)) {
				t._parent = parent;
				parent._children.Add(t);
			}
			foreach (Component c in src._components) {
				if (c is Transform) {
					continue;
				}
				Component copy = Cloning.copyComponent(c);
				copy._gameObject = go;
				go._components.Add(copy);
				map[c] = copy;
				copies.Add(copy);
			}
			foreach (Transform child in src._transform._children) {
				cloneObject(child._gameObject, t, map, copies);
			}
			return go;
		}

		// ---- host input ----

		private static bool receives(Component c) {
			if (c._dead || (c is Behaviour b && !b.enabled)) {
				return false;
			}
			return !(c is Selectable s) || s.IsInteractable();
		}

		private static bool deliver<T>(GameObject go, Action<T> send) where T : class {
			if (!Object.alive(go) || !go.activeInHierarchy) {
				return false;
			}
			bool any = false;
			foreach (Component c in go._components.ToArray()) {
				if (c is T handler && receives(c)) {
					try {
						send(handler);
					} catch (Exception e) {
						Debug.LogException(e);
					}
					any = true;
				}
			}
			return any;
		}

		private static PointerEventData pointer() => new PointerEventData(null) { position = Input.mousePosition };

		/// <summary>
		/// A click on the object: an interactable Button invokes onClick, a Toggle flips, other IPointerClickHandlers
		/// get OnPointerClick. Returns whether anything received it.
		/// </summary>
		public static bool Click(GameObject go) {
			PointerEventData data = pointer();
			return deliver<IPointerClickHandler>(go, h => h.OnPointerClick(data));
		}

		public static bool PointerDown(GameObject go, Vector3 screen) {
			Input.mousePosition = screen;
			PointerEventData data = pointer();
			return deliver<IPointerDownHandler>(go, h => h.OnPointerDown(data));
		}

		public static bool PointerDrag(GameObject go, Vector3 screen) {
			Input.mousePosition = screen;
			PointerEventData data = pointer();
			return deliver<IDragHandler>(go, h => h.OnDrag(data));
		}

		public static bool PointerUp(GameObject go, Vector3 screen) {
			Input.mousePosition = screen;
			PointerEventData data = pointer();
			return deliver<IPointerUpHandler>(go, h => h.OnPointerUp(data));
		}

		public static bool MouseDown(GameObject go, Vector3 screen) => mouse(go, screen, "OnMouseDown");

		public static bool MouseDrag(GameObject go, Vector3 screen) => mouse(go, screen, "OnMouseDrag");

		public static bool MouseUp(GameObject go, Vector3 screen) => mouse(go, screen, "OnMouseUp");

		/// <summary>OnMouse* messages reach an object only through an enabled Collider2D on it.</summary>
		private static bool mouse(GameObject go, Vector3 screen, string message) {
			Input.mousePosition = screen;
			if (!Object.alive(go) || !go.activeInHierarchy) {
				return false;
			}
			Collider2D collider = go.GetComponent<Collider2D>();
			if (collider is null || !collider.enabled) {
				return false;
			}
			foreach (Component c in go._components.ToArray()) {
				if (c is MonoBehaviour && c._live && !c._dead) {
					call(c, message, null, false);
				}
			}
			return true;
		}

		/// <summary>Types into the field as a person would (it fires onValueChanged). False when the field can't take input.</summary>
		public static bool Type(InputField field, string text) {
			if (!Object.alive(field) || !field.isActiveAndEnabled || !field.IsInteractable()) {
				return false;
			}
			field.text = text;
			return true;
		}
	}
}
