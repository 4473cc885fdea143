/*
 * Runs a two-step login screen. The username field is shown first, then the password field
 * replaces it, and submitting calls the API login followed by the user model login before loading
 * pet selection. OnGUI keeps _username and _password in step with the visible fields,
 * nextAvailable gates the next action on them, and prev either returns to the username step or
 * leaves the scene. Failures show a message panel that hides navigation until hideMessage restores
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using Utils;

namespace UI.Login {
	public class Login : MonoBehaviour {

		private const string COULD_NOT_LOGIN_MESSAGE = "Sorry! Could not log in, please try again";
		private const string NO_NETWORK_MESSAGE = "Sorry! Could not log in, please check your network settings";

		public GameObject backButton;

		public GameObject username;
		public GameObject password;

		public GameObject passwordCheck;

		public GameObject nextButton;

		public GameObject message;

		public GameObject loading;

		private string _username;
		private string _password;

		private void Start() {
			Network.API.Instance.up();
			UIUtils.giveFocus(username);

			// When a temporary username is already set, the back button is hidden; hideMessage
			// applies the same rule when restoring it.
			if (Model.User.Instance.tempUsername != null) {
				backButton.SetActive(false);
			}
		}

		private void OnApplicationQuit() {
			Model.User.Instance.save();
		}

		/// <summary>
		/// Runs at least once per frame; the password resets to empty whenever its field is hidden,
		/// so returning to the username step also clears it.
		/// </summary>
		private void OnGUI() {
			if (username.activeSelf) {
				_username = username.GetComponent<InputField>().text;
			}

			if (password.activeSelf) {
				_password = password.GetComponent<InputField>().text;
			} else {
				_password = string.Empty;
			}
		}

		public bool nextAvailable() {
			// The username step needs only a non-empty username, and the password step only a
			// non-empty password.
			if (!password.activeSelf) {
				// we only want to open up the password panel if there is a username
				return !string.IsNullOrEmpty(_username);
			} else {
				return !string.IsNullOrEmpty(_password);
			}
		}

		public void prev() {
			if (!password.activeSelf) {
				// go back to the previous screen
				SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
				if (Model.User.Instance.hasInitialPets()) {
					sceneLoader.LoadScene("PCC");
				} else {
					sceneLoader.LoadScene("FirstPlay");
				}
			} else {
				// Returning to the username step clears both stored values and hides the password
				// field and its check.
				_username = string.Empty;
				_password = string.Empty;

				password.SetActive(false);
				passwordCheck.SetActive(false);

				username.SetActive(true);

				// focus on username field
				UIUtils.giveFocus(username);
			}
		}

		public void next() {
			if (nextAvailable()) {
				// horrible hack to get back focus after 1000th edit
				// ah...I remember this problem now. It's because when we have to call StartCoroutine, the keyboard goes away. Only reappears when something else fires
				StartCoroutine(doNext());
			}
		}

		private IEnumerator doNext() {
			if (!password.activeSelf) {
				username.SetActive(false);
				password.SetActive(true);
				passwordCheck.SetActive(true);

				// Waits frame by frame until the password field reports active before giving it
				// focus.
				while(!password.activeSelf) {
					yield return null;
				}

				UIUtils.giveFocus(password);
			} else {
				// On the password step, next submits the login.
				StartCoroutine(hitLogin());
			}
		}

		private IEnumerator hitLogin() {
			loading.SetActive(true);

			Network.API.Instance.up();

			string deviceId = SystemInfo.deviceUniqueIdentifier;
			yield return StartCoroutine(Network.API.Instance.login(deviceId, _username, _password));

			loading.SetActive(false);

			if (Network.API.Instance.success) {
				SimpleJSON.JSONNode response = Network.API.Instance.response;

				// A successful call without avatarId or token shows the network message and stops
				// without logging in.
				if (response["avatarId"] == null || response["token"] == null) {
					showMessage(NO_NETWORK_MESSAGE);
					yield break;
				}

				yield return StartCoroutine(Model.User.Instance.login(
					_username,
					(string)response["avatarId"],
					(string)response["token"]
				));

				SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
				sceneLoader.LoadScene("PetSelect");
			} else {
				// The password is always cleared on failure; the username is also cleared, with a
				// different message, only when the server is unreachable.
				password.GetComponent<InputField>().text = string.Empty;

				if (Network.API.Instance.reachable) {
					showMessage(COULD_NOT_LOGIN_MESSAGE);
				} else {
					username.GetComponent<InputField>().text = string.Empty;
					showMessage(NO_NETWORK_MESSAGE);
				}
			}
		}

		public void showMessage(string text) {
			backButton.SetActive(false);
			nextButton.SetActive(false);

			message.SetActive(true);
			message.GetComponentInChildren<Text>().text = text;
		}

		public void hideMessage() {
			message.SetActive(false);

			// Back stays hidden while a temporary username is set, matching Start.
			backButton.SetActive(Model.User.Instance.tempUsername == null);
			nextButton.SetActive(true);

			// put focus back in the password box
			UIUtils.giveFocus(password);
		}

		public void playButtonSound() {
			gameObject.GetComponent<AudioSource>().Play();
		}
	}
}
