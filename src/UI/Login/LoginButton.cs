using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using UI.Login;

namespace UI.Login {
	/// <summary>
	/// Enables the button each frame only while the Login screen allows the current step to
	/// advance.
	/// </summary>
	public class LoginButton : MonoBehaviour {
		public GameObject uI;
		private Login _login;

		// Use this for initialization
		private void Start () {
			_login = uI.GetComponent("Login") as Login;
		}
		
		// Update is called once per frame
		private void Update () {
			gameObject.GetComponent<Button>().interactable = _login.nextAvailable();
		}
	}
}
