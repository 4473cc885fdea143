using UnityEngine;
using UnityEngine.EventSystems;

namespace UI {
	/// <summary>
	/// Only implements ISelectHandler so the field receives select events.
	/// </summary>
	public class InputFieldPivot : MonoBehaviour, ISelectHandler {
		
		// Unused, only here to interface ISelectHandler
		public void OnSelect(BaseEventData eventData) {}
		
	}
}
