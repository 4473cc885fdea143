using UnityEngine;

namespace Host {
	public static class LoginScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "Login");
		}
	}
}
