/*
 * Each frame, enables the send button only when the network is reachable and the amount shown in
 * the linked text is at least the store's sending minimum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.IAP {
	public class SendKippsButton : MonoBehaviour {
		private const float BUTTON_UPDATE_INTERVAL = 0.1f; // update 10x a second

		public GameObject kippsText;
		private Button _button;
		private Text _kipps;

		private void Start () {
			_button = gameObject.GetComponent<Button>();
			_kipps = kippsText.GetComponent<Text>();
		}
		
		// Update is called once per frame
		private void Update () {
			// Reads the amount back from the label: commas are removed and the first
			// space-separated part is parsed, so "12,500 ..." gives 12500.
			int kippsInInventory = int.Parse(_kipps.text.Replace(",", string.Empty).Split(' ')[0]);

			_button.interactable = Network.API.Instance.reachable && kippsInInventory >= global::IAP.Store.MINIMUM_KIPPS_CAN_SEND;
		}
	}
}
