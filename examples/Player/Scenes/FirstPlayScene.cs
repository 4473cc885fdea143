using UnityEngine;

namespace Host {
	public static class FirstPlayScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "FirstPlay");
		}
	}
}
