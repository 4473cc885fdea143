// Stand-in for the Unity engine's built-in components (renderers, camera, 2D colliders, Animator, AudioSource, ParticleSystem): state only, nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {

	public class Renderer : Component {
		private Material _material;

		public bool enabled = true;
		public string sortingLayerName = "Default";

		/// <summary>This renderer's own material, made on first use.</summary>
		public Material material {
			get { return _material ?? (_material = new Material()); }
			set { _material = value; }
		}

		internal override void onCloned() {
			if (_material != null) {
				_material = (Material)_material.shallowCopy();
				_material.onCloned();
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>Screen and world coordinates are the same here.</summary>
	public class Camera : Behaviour {
		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera c in Engine.liveComponents<Camera>(false)) {
					if (c.CompareTag("MainCamera")) {
						return c;
					}
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position) => position;

		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	/// <summary>A unit box around the object's position (plus offset). Scale and rotation are ignored.</summary>
	public class Collider2D : Behaviour {
		private static int _nextId;
		internal int _id = ++_nextId;

		public bool isTrigger;
		public Vector2 offset;

		internal virtual Vector2 boxSize => Vector2.one;

		internal override void onCloned() {
			_id = ++_nextId;
		}

		internal bool overlaps(Collider2D other) {
			Vector3 a = transform.position + (Vector3)offset, b = other.transform.position + (Vector3)other.offset;
			Vector2 sa = boxSize, sb = other.boxSize;
			return System.Math.Abs(a.x - b.x) * 2f < sa.x + sb.x && System.Math.Abs(a.y - b.y) * 2f < sa.y + sb.y;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		internal override Vector2 boxSize => size;
	}

	/// <summary>
	/// Each frame, pairs of enabled colliders on active objects where one is a trigger: OnTriggerEnter2D(other) to
	/// the scripts of both objects when their boxes start to overlap, OnTriggerExit2D when they stop.
	/// </summary>
	internal static class Physics2DContacts {
		private static List<(Collider2D, Collider2D)> _contacts = new List<(Collider2D, Collider2D)>();

		internal static void clear() {
			_contacts.Clear();
		}

		internal static void step() {
			List<Collider2D> colliders = Engine.liveComponents<Collider2D>();
			List<(Collider2D, Collider2D)> now = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && !ReferenceEquals(a.gameObject, b.gameObject) && a.overlaps(b)) {
						now.Add(a._id < b._id ? (a, b) : (b, a));
					}
				}
			}
			List<(Collider2D, Collider2D)> before = _contacts;
			_contacts = now;
			foreach (var pair in now) {
				if (!contains(before, pair)) {
					send(pair.Item1, pair.Item2, "OnTriggerEnter2D");
					send(pair.Item2, pair.Item1, "OnTriggerEnter2D");
				}
			}
			foreach (var pair in before) {
				if (!contains(now, pair)) {
					send(pair.Item1, pair.Item2, "OnTriggerExit2D");
					send(pair.Item2, pair.Item1, "OnTriggerExit2D");
				}
			}
		}

		private static bool contains(List<(Collider2D, Collider2D)> list, (Collider2D, Collider2D) pair) {
			foreach (var p in list) {
				if (ReferenceEquals(p.Item1, pair.Item1) && ReferenceEquals(p.Item2, pair.Item2)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Like Unity, the message reaches disabled scripts too, but only on a live, active object.</summary>
		private static void send(Collider2D to, Collider2D other, string message) {
			GameObject go = to.gameObject;
			if (!Object.alive(go) || !go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go._components.ToArray()) {
				if (c is MonoBehaviour && c._awoken && !c._dead) {
					Engine.call(c, message, other, true);
				}
			}
		}
	}

	public struct AnimatorStateInfo {
		private readonly string _name;

		internal AnimatorStateInfo(string name) {
			_name = name;
		}

		public bool IsName(string name) => name == _name || name == "Base Layer." + _name;
	}

	public struct AnimatorClipInfo {
		private readonly AnimationClip _clip;

		internal AnimatorClipInfo(AnimationClip clip) {
			_clip = clip;
		}

		public AnimationClip clip => _clip;
	}

	/// <summary>
	/// A state machine without clips: SetTrigger plays the state named after the trigger for triggerSeconds
	/// (divided by speed), then returns to defaultState. Disabling it returns it to defaultState.
	/// </summary>
	public class Animator : Behaviour {
		private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
		private string _state;
		private float _progress;

		public float triggerSeconds = 1f;
		public string defaultState = "Idle";
		public float speed = 1f;

		public string currentState => _state ?? defaultState;

		public void SetTrigger(string name) {
			_state = name;
			_progress = 0f;
		}

		public void SetBool(string name, bool value) {
			_bools[name] = value;
		}

		public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState);

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
			string state = currentState;
			if (!_clips.TryGetValue(state, out AnimationClip clip)) {
				clip = _clips[state] = new AnimationClip { name = state };
			}
			return new AnimatorClipInfo[] { new AnimatorClipInfo(clip) };
		}

		internal void tick(float deltaTime) {
			if (_state == null) {
				return;
			}
			_progress += deltaTime * speed;
			if (_progress >= triggerSeconds - 1e-5f) {
				_state = null;
			}
		}

		private void OnDisable() {
			_state = null;
		}

		internal override void onCloned() {
			_bools = new Dictionary<string, bool>(_bools);
			_clips = new Dictionary<string, AnimationClip>();
		}
	}

	/// <summary>Nothing is heard: isPlaying is true from Play() (with a clip) until Stop(), Pause() or the source is disabled.</summary>
	public class AudioSource : Behaviour {
		private bool _playing;

		public AudioClip clip;
		public bool loop;

		public bool isPlaying => _playing;

		public void Play() {
			_playing = clip != null;
		}

		public void Stop() {
			_playing = false;
		}

		public void Pause() {
			_playing = false;
		}

		private void OnDisable() {
			_playing = false;
		}

		internal override void onCloned() {
			_playing = false;
		}
	}

	/// <summary>Nothing is drawn: isPlaying from Play() until Stop(), or for duration seconds when it does not loop.</summary>
	public class ParticleSystem : Component {
		private bool _playing;
		private float _startTime;

		public float emissionRate = 10f;
		public bool loop = true;
		public float duration = 5f;

		public bool isPlaying => _playing && (loop || Time.time - _startTime < duration);

		public void Play() {
			_playing = true;
			_startTime = Time.time;
		}

		public void Stop() {
			_playing = false;
		}
	}
}
