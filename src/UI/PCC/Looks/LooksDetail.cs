/*
 * Detail panel for a looks item that the user's pet is trying on. update shows the alt colour
 * picker, and the plural instructions, only when the tried-on item has an alt layer. It then seeds
 * both Tinters with that item's tint, or with a new default Tint when nothing is being tried on.
 * Cancel undoes the try-on and unequips the panel's item.
 */
using UnityEngine;
using Model.Shops;
using UI.PCC.Shop;
using Model;
using Model.Petwalk;

namespace UI.PCC.Looks {
public class LooksDetail : ShopItemDetail {

	public GameObject instructions;
	public GameObject mainColorPicker;
	public GameObject altColorPicker;

	private const string COLOR_INSTRUCTIONS = "Pick your colour!";
	private const string COLORS_INSTRUCTIONS = "Pick your colours!";

	public override void update() {
		Tinter mainTinter = mainColorPicker.GetComponent("Tinter") as Tinter;
		Tinter altTinter = altColorPicker.GetComponent("Tinter") as Tinter;
		
		Tint tint = new Tint();
		Outfit outfit = Singleton<User>.Instance.pet.outfit;
		if (outfit != null) {
			LooksItem item = outfit.tryingOn;
			if (item != null) {
				if (item.hasAltLayer) {
					instructions.GetComponent<UnityEngine.UI.Text>().text = COLORS_INSTRUCTIONS;
					altColorPicker.SetActive(true);
				} else {
					instructions.GetComponent<UnityEngine.UI.Text>().text = COLOR_INSTRUCTIONS;
					altColorPicker.SetActive(false);
				}
				tint = outfit.tintForTryingOn;
			}
		}
		
		// Setting a Tinter's colour also retints the user pet's current item through Tinter's
		// setter.
		mainTinter.color = tint.main;
		altTinter.color = tint.alt;
	}

	protected override void cancelled() {
		Singleton<User>.Instance.pet.unTryOn();
		_item.unequip();
	}


}

}
