using UnityEngine;

namespace Host {
	public static class PetwalkScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "Petwalk");
		}
	}
}
