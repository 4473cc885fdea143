/*
 * Builds the pet naming screen: two spinners and a fixed base name form the name beside the pet's
 * image. SHUFFLE calls PetNameSpinners.shuffle, and DONE calls PetName.done, which is also given
 * the spinners object and a loading view.
 */
using UI.PetName;
using UnityEngine;

namespace Host {
	public static class PetNameScene {
		public static void build() {
			GameObject ui = Ui.scene();
			PetName petName = ui.AddComponent<PetName>();
			Ui.text("Title", ui, "Name your pet");
			GameObject spinners = Ui.obj("Spinners", ui);
			PetNameSpinners names = spinners.AddComponent<PetNameSpinners>();
			names.UI = ui;
			names.spinner0 = JoinScene.spinner("Part1", spinners);
			names.spinner1 = JoinScene.spinner("Part2", spinners);
			names.fixedName = Ui.text("BaseName", spinners);
			names.petImage = Ui.image("PetImage", spinners);
			petName.spinners = spinners;
			petName.loading = FirstPlayScene.loading(ui);
			Ui.button("Shuffle", ui, "SHUFFLE", names.shuffle);
			Ui.button("Done", ui, "DONE", petName.done);
		}
	}
}
