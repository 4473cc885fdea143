using UnityEngine;
using UnityEngine.UI;

using Model;

namespace UI.Join {
/*
 * Instructions
 * 
 * The user message for the current step gets assigned the 'joinMessage' string
 * from the user, the servers message can be changed from day to day.
 */
	public class Instructions : MonoBehaviour {
	
		private void Start() {
			// Set once at start, so a message changed while shown is not picked up.
			gameObject.GetComponent<Text>().text = User.Instance.joinMessage;
		}
	}
}
