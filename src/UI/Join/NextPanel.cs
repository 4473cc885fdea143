using UnityEngine;
using UnityEngine.UI;


namespace UI.Join {
/*
 * NextPanel
 * 
 * 	Keep track of the register controller and disable
 *  the button when we are on the last panel
 * 
 */
	public class NextPanel : MonoBehaviour {
	
		public GameObject uI;
	
		private Register _register;
		
		/// <summary>
		/// Polls the register every frame so Next disables on the last panel.
		/// </summary>
		private void Start() {
			_register = uI.GetComponent("Register") as Register;
		}
		
		private void Update() {
			 gameObject.GetComponent<Button>().interactable = _register.nextAvailable();
		}	
	}
}
