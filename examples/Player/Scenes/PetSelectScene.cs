/*
 * Builds the pet choice screen: one pet figure whose Front child, name, description, choose button
 * and tick go to WhichPet, arrows that call PetSelector.prev and next, and HOME; the arrow
 * components and WhichPet get the scene root as uI.
 */
using UI.PetSelect;
using UnityEngine;

namespace Host {
	public static class PetSelectScene {
		public static void build() {
			GameObject ui = Ui.scene();
			PetSelector selector = ui.AddComponent<PetSelector>();
			Ui.text("Title", ui, "Choose your pet");
			GameObject pet = PetBuilder.pet("Pet", ui);
			WhichPet which = pet.AddComponent<WhichPet>();
			which.uI = ui;
			which.petFront = pet.transform.Find("Front").gameObject;
			which.nameText = Ui.text("Name", ui);
			which.description = Ui.text("Description", ui);
			which.button = Ui.button("Choose", ui, "", selector.select);
			which.tick = Ui.text("Tick", ui, "✓ your pet");
			Ui.button("PreviousPet", ui, "<", selector.prev).AddComponent<PreviousPet>().uI = ui;
			Ui.button("NextPet", ui, ">", selector.next).AddComponent<NextPet>().uI = ui;
			Ui.button("Home", ui, "HOME", selector.home);
		}
	}
}
