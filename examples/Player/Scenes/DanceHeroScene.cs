using UnityEngine;

namespace Host {
	public static class DanceHeroScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Ui.text("Title", ui, "DanceHero");
		}
	}
}
