using UnityEngine;

namespace Utils{
	/// <summary>
	/// Static helpers only; instances hold no state.
	/// </summary>
	public class UIUtils {
		public UIUtils(){}


		public static void giveFocus(GameObject focus){

		}
	}
}
