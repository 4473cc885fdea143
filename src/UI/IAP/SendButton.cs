/*
 * Polls the user model every 0.1 seconds and enables this button only while the user is logged in
 * and holds strictly more kipps than the store's sending minimum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.IAP {
	public class SendButton : MonoBehaviour {
		private const float BUTTON_UPDATE_INTERVAL = 0.1f; // update 10x a second

		// Use this for initialization
		private IEnumerator Start () {
			Button button = gameObject.GetComponent<Button>();
			while(true) {
				button.interactable = Model.User.Instance.isLoggedIn && Model.User.Instance.kipps > global::IAP.Store.MINIMUM_KIPPS_CAN_SEND;
				yield return new WaitForSeconds(BUTTON_UPDATE_INTERVAL);
			}
		}
	}
}
