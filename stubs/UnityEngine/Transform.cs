// Stand-in for the Unity engine's Transform and RectTransform: the object hierarchy and positions, no renderer.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Parent/child hierarchy and positions. The world position is the parent's world position plus
	/// localPosition: parents' rotation and scale do not move or scale their children here.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition;
		private Vector3 _localScale = Vector3.one;
		private Quaternion _localRotation = Quaternion.identity;

		internal Transform() {}

		public Vector3 localPosition {
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 position {
			get { return _parent is null ? _localPosition : _parent.position + _localPosition; }
			set { _localPosition = _parent is null ? value : value - _parent.position; }
		}

		public Vector3 localScale {
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Quaternion localRotation {
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Quaternion rotation {
			get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
			set {
				if (_parent is null) {
					_localRotation = value;
				} else {
					Quaternion p = _parent.rotation;
					_localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value;
				}
			}
		}

		public Transform parent {
			get { return Object.alive(_parent) ? _parent : null; }
			set { SetParent(value, true); }
		}

		public Transform root {
			get {
				Transform t = this;
				while (!(t._parent is null)) {
					t = t._parent;
				}
				return t;
			}
		}

		public int childCount => _children.Count;

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here. Unity throws a
		/// UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) => _children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);

		/// <summary>Moving under an inactive parent (or out from under one) sends the usual OnDisable/OnEnable.</summary>
		public void SetParent(Transform parent, bool worldPositionStays) {
			if (!Object.alive(parent)) {
				parent = null;
			}
			for (Transform t = parent; !(t is null); t = t._parent) {
				if (ReferenceEquals(t, this)) {
					Debug.LogError("SetParent: '" + name + "' can't become a child of itself or of its own child.");
					return;
				}
			}
			Vector3 world = position;
			Quaternion worldRotation = rotation;
			bool wasActive = _gameObject.activeInHierarchy;
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
			if (worldPositionStays) {
				position = world;
				rotation = worldRotation;
			}
			if (wasActive != _gameObject.activeInHierarchy) {
				Engine.refreshTree(_gameObject);
			}
		}

		/// <summary>A child by name, or by path "a/b"; inactive children count too.</summary>
		public Transform Find(string name) {
			if (name == null) {
				return null;
			}
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in t._children) {
					if (child._gameObject.name == part) {
						next = child;
						break;
					}
				}
				if (next is null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) => Find(name);

		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

		internal virtual void copyFrom(Transform other) {
			_localPosition = other._localPosition;
			_localScale = other._localScale;
			_localRotation = other._localRotation;
		}

		internal void replaceWith(Transform replacement) {
			replacement.copyFrom(this);
			replacement._parent = _parent;
			replacement._children = _children;
			if (!(_parent is null)) {
				_parent._children[_parent._children.IndexOf(this)] = replacement;
			}
			foreach (Transform child in _children) {
				child._parent = replacement;
			}
			_children = new List<Transform>();
			_parent = null;
			_gameObject.replaceTransform(this, replacement);
			_dead = true;
		}
	}

	public class RectTransform : Transform {
		/// <summary>
		/// Only sizeDelta exists in this stub. Unity's anchors, pivot and anchoredPosition are
		/// absent, and sizeDelta affects no layout.
		/// </summary>
		private Vector2 _sizeDelta;

		internal RectTransform() {}

		public Vector2 sizeDelta {
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		internal override void copyFrom(Transform other) {
			base.copyFrom(other);
			if (other is RectTransform r) {
				_sizeDelta = r._sizeDelta;
			}
		}
	}
}
