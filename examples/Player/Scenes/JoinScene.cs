using UnityEngine;

namespace Host {
	public static class JoinScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "Join");
		}
	}
}
