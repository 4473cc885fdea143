/*
 * Switches an InputField between plain and masked display whenever its Toggle flips, and empties
 * the field each time the object is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI {
    public class PasswordInput : MonoBehaviour {

        public GameObject check;

        private bool _firstTime = true;

        private Toggle _check;
        private InputField _input;
        private bool _lastOn;

        void Start() {
            _check = check.GetComponent<Toggle>();
            _input = gameObject.GetComponent<InputField>();

            // Starting with the opposite of the toggle forces the first Update to see a change,
            // which applies the input type that matches the toggle's initial state.
            _lastOn = !_check.isOn;
        }

        void OnEnable() {
            // The first OnEnable runs before Start has cached the field, so _input can still be
            // null here.
            if (_input != null) {
                _input.text = string.Empty;
            }
        }

        void Update() {
            if (_check.isOn != _lastOn) {
                _lastOn = _check.isOn;

                if (_lastOn) {
                    _input.inputType = InputField.InputType.Standard;
                } else {
                    _input.inputType = InputField.InputType.Password;
                }

                // Invalidate to stop the selected thingo.
                if (!_firstTime) {
                    EventSystem.current.SetSelectedGameObject(gameObject);
                }
                // The first pass only sets up the input type, so it does not move the EventSystem
                // selection. Later flips do.
                _firstTime = false;
            }
        }

    }
}
