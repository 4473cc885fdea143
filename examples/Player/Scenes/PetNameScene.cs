using UnityEngine;

namespace Host {
	public static class PetNameScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "PetName");
		}
	}
}
