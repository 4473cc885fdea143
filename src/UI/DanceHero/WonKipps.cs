/*
 * Fills the end-of-round message when the panel is enabled, using the KIPP count from
 * GuitarGameplay: a positive count shows the share button, the amount won and a hint to buy poses,
 * while zero or less hides sharing, blanks the amount and explains how to win KIPPs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.DanceHero {
	public class WonKipps : MonoBehaviour {
	
		public GameObject kippsText;
		public GameObject guitar;
		public GameObject shareButton;
		public GameObject instructions;
		
		private static string BUY_POSES = "Buy more poses to increase\nyour max combo!";
		private static string WIN_KIPPS = "Catch 4 notes in a row\nto win KIPPs!";

		private void OnEnable() {
			int kipps = guitar.GetComponent<GuitarGameplay>().kipps;
			if (kipps > 0) {
				shareButton.SetActive(true);
				kippsText.GetComponent<Text>().text = "and won " + kipps + " KIPPs";
				instructions.GetComponent<Text>().text = BUY_POSES;
			}
			else {
				shareButton.SetActive(false);
				kippsText.GetComponent<Text>().text = string.Empty;
				instructions.GetComponent<Text>().text = WIN_KIPPS;
			}
		}
	}
}
