/*
 * Selects a GameObject in the current EventSystem, then activates the first InputField found on it
 * or its children.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utils{
	public class UIUtils {
		public UIUtils(){}


		public static void giveFocus(GameObject focus){
			EventSystem.current.SetSelectedGameObject(focus);
			InputField field = focus.GetComponentInChildren<InputField>();
			if (field != null) {
				field.ActivateInputField();
			}
		}
	}
}
