// Stand-in for the Unity engine's UI system (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems): widget state and events, nothing drawn; the host delivers input through Engine.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase {
		internal abstract UnityEventBase copy();
	}

	/// <summary>Listeners run in the order they were added; each is a snapshot at the time of Invoke.</summary>
	public class UnityEvent : UnityEventBase {
		private List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => _listeners.Add(call);
		public void RemoveListener(UnityAction call) => _listeners.Remove(call);
		public void RemoveAllListeners() => _listeners.Clear();

		public void Invoke() {
			foreach (UnityAction listener in _listeners.ToArray()) {
				listener();
			}
		}

		internal override UnityEventBase copy() {
			UnityEvent e = (UnityEvent)MemberwiseClone();
			e._listeners = new List<UnityAction>(_listeners);
			return e;
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
		public void RemoveAllListeners() => _listeners.Clear();

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> listener in _listeners.ToArray()) {
				listener(arg0);
			}
		}

		internal override UnityEventBase copy() {
			UnityEvent<T0> e = (UnityEvent<T0>)MemberwiseClone();
			e._listeners = new List<UnityAction<T0>>(_listeners);
			return e;
		}
	}
}

namespace UnityEngine.EventSystems {

	public interface IEventSystemHandler {}

	public interface ISelectHandler : IEventSystemHandler {
		void OnSelect(BaseEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler {
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler {
		void OnDrag(PointerEventData eventData);
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) {}
	}

	public class PointerEventData : BaseEventData {
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}
	}

	public class EventSystem : Behaviour {
		private static EventSystem _current;

		private GameObject _selected;

		/// <summary>The last enabled EventSystem; when there is none, one is made on a kept object.</summary>
		public static EventSystem current {
			get {
				// Unity's EventSystem.current gives null when no EventSystem is enabled; this stub
				// instead creates one on an object kept across loads, so it never returns null.
				if (!_current) {
					_current = null;
					foreach (EventSystem es in Engine.liveComponents<EventSystem>(false)) {
						_current = es;
					}
				}
				if (!_current) {
					GameObject go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					_current = go.AddComponent<EventSystem>();
				}
				return _current;
			}
			set { _current = value; }
		}

		public GameObject currentSelectedGameObject => _selected ? _selected : null;

		/// <summary>Selects the object and sends OnSelect to its ISelectHandler components.</summary>
		public void SetSelectedGameObject(GameObject selected) {
			// Unity returns early when the object is already selected and sends OnDeselect to the
			// old selection; this stub does neither, so reselecting sends OnSelect again.
			_selected = selected;
			if (!selected) {
				return;
			}
			BaseEventData data = new BaseEventData(this);
			foreach (Component c in selected._components.ToArray()) {
				if (c is ISelectHandler handler && (!(c is Behaviour b) || b.enabled)) {
					handler.OnSelect(data);
				}
			}
		}

		private void OnEnable() {
			_current = this;
		}

		private void OnDisable() {
			if (ReferenceEquals(_current, this)) {
				_current = null;
			}
		}
	}
}

namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Selectable : Behaviour {
		public bool interactable = true;

		/// <summary>
		/// Unity also refuses interaction when a parent CanvasGroup disallows it; here only the
		/// flag counts.
		/// </summary>
		public virtual bool IsInteractable() => interactable;
	}

	public class Button : Selectable, IPointerClickHandler {
		public class ButtonClickedEvent : Events.UnityEvent {}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// The event data is ignored, so any pointer button clicks; Unity's Button reacts only to
		/// the left button.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			if (isActiveAndEnabled && IsInteractable()) {
				onClick.Invoke();
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler {
		public class ToggleEvent : Events.UnityEvent<bool> {}

		private bool _isOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>Setting a new value fires onValueChanged.</summary>
		public bool isOn {
			get { return _isOn; }
			set {
				if (_isOn != value) {
					_isOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		public void OnPointerClick(PointerEventData eventData) {
			if (isActiveAndEnabled && IsInteractable()) {
				isOn = !isOn;
			}
		}
	}

	public class Slider : Selectable {
		public class SliderEvent : Events.UnityEvent<float> {}

		private float _value;

		public float minValue = 0f;
		public float maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();

		/// <summary>Clamped to minValue..maxValue; a change fires onValueChanged.</summary>
		public float value {
			get { return _value; }
			set {
				float v = Math.Max(minValue, Math.Min(maxValue, value));
				if (_value != v) {
					_value = v;
					onValueChanged.Invoke(v);
				}
			}
		}
	}

	public class InputField : Selectable, ISelectHandler {
		public enum InputType { Standard, AutoCorrect, Password }

		public class OnChangeEvent : Events.UnityEvent<string> {}

		private static InputField _focused;

		private string _text = "";

		public InputType inputType = InputType.Standard;
		public OnChangeEvent onValueChanged = new OnChangeEvent();

		/// <summary>Setting a new text fires onValueChanged.</summary>
		public string text {
			get { return _text; }
			set {
				string v = value ?? "";
				if (_text != v) {
					_text = v;
					onValueChanged.Invoke(v);
				}
			}
		}

		/// <summary>True after ActivateInputField (or selection) until another field is activated.</summary>
		public bool isFocused => ReferenceEquals(_focused, this) && isActiveAndEnabled;

		public void ActivateInputField() {
			_focused = this;
		}

		public void DeactivateInputField() {
			if (ReferenceEquals(_focused, this)) {
				_focused = null;
			}
		}

		public void Select() {
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public void OnSelect(BaseEventData eventData) {
			ActivateInputField();
		}

		internal static void clearFocus() {
			_focused = null;
		}
	}
}
