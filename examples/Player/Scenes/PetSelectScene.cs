using UnityEngine;

namespace Host {
	public static class PetSelectScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "PetSelect");
		}
	}
}
