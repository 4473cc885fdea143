using UnityEngine;

namespace Host {
	public static class PCCScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "PCC");
		}
	}
}
