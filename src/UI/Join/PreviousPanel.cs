using UnityEngine;
using UnityEngine.UI;

namespace UI.Join {
/*
 * PreviousPanel
 * 
 * 	Keep track of the register controller and disable
 *  the button when we are on the first panel
 * 
 */
	public class PreviousPanel : MonoBehaviour {
	
		public GameObject uI;
	
		private Register _register;
		
		private void Start() {
			_register = uI.GetComponent("Register") as Register;
		}
		
		/// <summary>
		/// Polls the register every frame so Back disables on the first panel.
		/// </summary>
		private void Update() {
			 gameObject.GetComponent<Button>().interactable = _register.backAvailable();
		}	
	}
}
