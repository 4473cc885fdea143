using UnityEngine;
using Utils;

namespace UI {
	/*
	 * A simple tool to focus an input tield on Awake and on Enable
	 * used to apply focus to clone input fields
	 *  */
	public class GiveFocus : MonoBehaviour {
	
		/// <summary>
		/// Focus is given at start and again every time the object is re-enabled.
		/// </summary>
		private void Start() {
			UIUtils.giveFocus(gameObject);
		}
		
		private void OnEnable() {
			UIUtils.giveFocus(gameObject);
		}
	}
}
