/*
 * Animates a text label as a loading ellipsis, cycling through empty, one, two and three dots
 * every 0.2 seconds, and restarts each time the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI {
	public class LoadingEllipsis : MonoBehaviour {
		private const float DELTA = 0.2f;

		private void OnEnable() {
			StartCoroutine(Ellipsis());
		}
		
		private IEnumerator Ellipsis() {
			UnityEngine.UI.Text text = gameObject.GetComponent<UnityEngine.UI.Text>();
			text.text = "...";

			while (true) {
				// Starting from "...", the first tick clears the text, then one dot is added per
				// tick until there are three.
				if (text.text.Length > 2) {
					text.text = string.Empty;
				} else {
					text.text += ".";
				}
				yield return new WaitForSeconds(DELTA);
			}
		}
	}
}
