/*
 * Drives a five-panel registration wizard: name selection, username, password, password
 * confirmation and optional email. next and back move an index that Update turns into panel
 * visibility. next validates the current panel's input, checks the username with the server before
 * leaving that panel, and on the last panel registers, logs in and loads the next scene. Loading
 * and dialog overlays wrap the network coroutines, and an analytics event is sent for each panel
 * reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System;
using System.Text.RegularExpressions;

namespace UI.Join {
	public class Register : MonoBehaviour {
		public class RegisterException : Exception {
			public RegisterException() {}
			public RegisterException(string message) : base(message) {}
			public RegisterException(string message, Exception inner): base(message, inner) {}
		}

		/// <summary>
		/// Order matches _panels and _analyticsActions, so an index casts directly to a panel.
		/// </summary>
		enum Panel {
			nameSelect,
			username,
			password,
			confirm,
			email
		}

		private const int MIN_CHARS = 5;
		private const int MAX_CHARS = 16;

		/// <summary>
		/// Only ASCII letters and digits are allowed; length is checked separately against
		/// MIN_CHARS and MAX_CHARS, so an empty match still fails.
		/// </summary>
		private const string REG_EX_USERNAME = "^[a-zA-Z0-9]*$";
		private const string REG_EX_PASSWORD = "^[a-zA-Z0-9]*$";
		/// <summary>
		/// Requires a local part without @ or whitespace and a domain of lowercase labels ending in
		/// a letter-only suffix of two or more characters, so an uppercase domain does not match.
		/// </summary>
		private const string REG_EX_EMAIL = "^([^@\\s]+)@((?:[-a-z0-9]+\\.)+[a-z]{2,})$";

		private const string FATAL_MESSAGE = "An internet connection is required for registration.";
		private const string USERNAME_EXISTS_MESSAGE = "That user name already exists, please try again";
		private const string USERNAME_NOT_APPROPRIATE_MESSAGE = "That user name is not appropriate, please try again";

		public GameObject nameSelect;
		public GameObject username;
		public GameObject password;
		public GameObject passwordCheck;
		public GameObject confirm;
		public GameObject email;

		public GameObject loading;
		public GameObject dialog;
		public GameObject dialogText;

		public GameObject backButton;
		public GameObject nextButton;

		public GameObject already;

		private GameObject[] _panels;
		/// <summary>
		/// _lastCurrent starts at -1, so the first Update always applies panel visibility.
		/// </summary>
		private int _current;
		private int _lastCurrent;

		private string[] _analyticsActions = {"NameSelect", "Username", "Password", "Confirm", "Email"};
		private string _username;
		private string _password;
		private string _email;

		private GoogleAnalyticsV3 _googleAnalytics;

		// Use this for initialization
		public void Start () {
			_current = 0;
			_lastCurrent = -1;
			// Indexed by Panel values; Update, next, register and _textForPanel all rely on this
			// order.
			_panels = new GameObject[] {nameSelect, username, password, confirm, email};
			
			_googleAnalytics = (GoogleAnalyticsV3)FindObjectOfType(typeof(GoogleAnalyticsV3));
			if (_googleAnalytics != null) {
				_googleAnalytics.LogScreen("Register");
				_googleAnalytics.LogEvent("Register", _analyticsActions[0], string.Empty, 0);
			}
		}

		private void OnApplicationQuit() {
			Model.User.Instance.save();
		}
		
		// Update is called once per frame
		public void Update () {
			if (_current != _lastCurrent) {
				_lastCurrent = _current;
				for (int i = 0; i < _panels.Length; i++) {
					// Before the confirm panel, the password panel is forced on alongside the
					// current one, e.g. at index 1 both username and password are active; from
					// confirm onward, only the current panel is shown.
					if (_current < (int)Panel.confirm) {
						// keep password panel active
						_panels[(int)Panel.password].SetActive(true);

						// if not password keep that panel disabled
						// if password panel keep at current since we were previously on that
						if (i != (int)Panel.password) {
							_panels[i].SetActive(i == _current);
						}
					} else {
						_panels[i].SetActive(i == _current);
					}
				}
			}
		}

		public void showLoading() {
			loading.SetActive(true);
		}

		public void hideLoading() {
			loading.SetActive(false);
		}

		public void closeDialog() {
			dialog.SetActive(false);
			backButton.SetActive(true);
			nextButton.SetActive(true);
		}

		/// <summary>
		/// Back and next stay hidden until closeDialog restores them; for fatal messages, the
		/// dialog's button also calls finish and leaves the scene.
		/// </summary>
		public void openDialog(string message, bool fatal) {
			hideLoading();

			backButton.SetActive(false);
			nextButton.SetActive(false);

			dialogText.GetComponent<UnityEngine.UI.Text>().text = message;
			dialog.SetActive(true);
			if (fatal) {
				dialog.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(() => {					
					finish();
				});
			}
		}
		
		public bool backAvailable() {
			return true;
		}

		/// <summary>
		/// Also stores the entered text in _username, _password and _email, which is how the
		/// confirm check and register get their values.
		/// </summary>
		public bool nextAvailable() {
			string text = _textForPanel(_current);

			// A panel without an input field, the name selection, always allows moving on.
			if (text == null) {
				return true;
			}

			Panel panel = (Panel)_current;
			switch (panel) {
			case Panel.username:
				_username = text;
				return text.Length >= MIN_CHARS && text.Length <= MAX_CHARS && Regex.IsMatch(text, REG_EX_USERNAME);
			case Panel.password:
				_password = text;
				return text.Length >= MIN_CHARS && text.Length <= MAX_CHARS && Regex.IsMatch(text, REG_EX_PASSWORD);
			case Panel.confirm:
				// Compares against the password stored the last time the password panel was
				// validated.
				return text.Equals(_password);
			case Panel.email:
				_email = text;
				// Email is optional: an empty field passes.
				return text.Equals(string.Empty) || Regex.IsMatch(text, REG_EX_EMAIL);
			default:
				return false;
			}
		}

		public void next() {
			if (nextAvailable()) {
				already.SetActive(false);
				
				// On the last (email) panel, next submits; on the username panel, it advances only
				// after the server check; any other panel simply advances.
				if (_current >= _panels.Length-1) {
					// register
					if (_googleAnalytics != null) {
						_googleAnalytics.LogEvent("Register", "Complete", string.Empty, 0);
					}
					StartCoroutine(register());
				} else if (_current == (int)Panel.username) {
					// check username
					StartCoroutine(checkUsername());
				} else {
					// just go to next screen
					_current++;
					if (_googleAnalytics != null) {
						// _current is incremented first, so this logs the panel being entered.
						_googleAnalytics.LogEvent("Register", _analyticsActions[_current], string.Empty, 0);
					}
				}
			}
		}

		public void back() {
			// Backing out of the first panel leaves registration entirely.
			if (_current <= 0) {
				// finish registration
				finish();
			} else {
				// just go to previous screen
				_current--;
			}
		}

		public void finish() {
			// zero out the people who are/need to be indexed
			Model.User.Instance.tempSelected = 0;

			SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
			if (Model.User.Instance.hasPets()) {
				sceneLoader.LoadScene("PCC");
			} else {
				sceneLoader.LoadScene("PetSelect");
			}
		}

		public void playButtonSound() {
			gameObject.GetComponent<AudioSource>().Play();
		}

		private IEnumerator checkUsername() {
			showLoading();

			// Waits for the API call, then reads its outcome from the shared success and status
			// fields on the API instance.
			yield return StartCoroutine(Network.API.Instance.checkUsername(_username));
			if (Network.API.Instance.success) {
				// username check out great, move on
				Debug.Log("Username " + _username + " is available");
				_current++;
			} else {
				// couldn't check the username, display to user
				string message = string.Empty;
				bool fatal = false;

				int status = Network.API.Instance.status;
				// 403 shows the inappropriate-name message and 409 the name-taken message; any
				// other failure shows the connection message, but fatal stays false, so dismissing
				// it keeps the user in the wizard.
				switch (status) {
				case 403:
					message = USERNAME_NOT_APPROPRIATE_MESSAGE;
					break;
				case 409:
					message = USERNAME_EXISTS_MESSAGE;
					break;
				default:
					message = FATAL_MESSAGE;
					break;
				}

				openDialog(message, fatal);
				Debug.LogError(message);

				// Clears the username field; _current is unchanged, so the user stays on this
				// panel.
				username.GetComponentInChildren<InputField>().text = string.Empty;
			}

			hideLoading();
			yield break;
		}

		private IEnumerator register() {
			showLoading();

			// The avatar name is taken from the spinners on the name selection panel as a list of
			// segments.
			AvatarNameSpinners spinners = _panels[(int)Panel.nameSelect].GetComponent("AvatarNameSpinners") as AvatarNameSpinners;

			Model.Pet pet = Model.User.Instance.pet;

			List<string> avatarName = spinners.segments();
			string deviceId = SystemInfo.deviceUniqueIdentifier;

			yield return StartCoroutine(Network.API.Instance.register(
				deviceId, 
				_username, 
				_password, 
				_email, 
				pet.package, 
				avatarName, 
				pet.name
				)
			);

			#region initialize the User
			// parse for needed tokens
			// initialize a logged out user with the session
			if (Network.API.Instance.success) {
				// NOTE tempUsername is what is used to login
				Model.User.Instance.tempUsername = _username;

				// name is available on this.avatarName
				Model.User.Instance.nameSelected(avatarName);

				// we already have the petId from PetSelectButton, just pass it along to the user so it's setup like everything else coming from login
				Model.User.Instance.setIdOfTempSelectedPet((string)Network.API.Instance.response["petId"]);

				// do a login to get it all setup
				yield return StartCoroutine(Network.API.Instance.login(deviceId, _username, _password));
  				SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
				// The login after registering supplies the avatarId and token the user model
				// needs; if it fails, the user is sent to the Login scene instead of PCC.
				if (Network.API.Instance.success) {
					Model.User.Instance.addTempSelectedPet();

					SimpleJSON.JSONNode jsonObj = Network.API.Instance.response;
					yield return StartCoroutine(Model.User.Instance.login(
						_username,
						(string)jsonObj["avatarId"], 
						(string)jsonObj["token"]
					));

					sceneLoader.LoadScene("PCC");
				} else {
					sceneLoader.LoadScene("Login");
				}

				hideLoading();
			} else {
				hideLoading();
				// A failed registration is fatal: dismissing the dialog calls finish.
				openDialog(FATAL_MESSAGE, true);
			}
			#endregion

			yield break;
		}

		/// <summary>
		/// Returns null rather than empty text when the panel has no InputField, which
		/// nextAvailable treats as passable.
		/// </summary>
		private string _textForPanel(int index) {
			InputField field = _panels[index].GetComponentInChildren<InputField>();

			// the first panel doesn't have an input field, return null
			if (!field) {
				return null;
			} else {
				return field.text;
			}
		}
	}
}
