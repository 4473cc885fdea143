/*
 * Detail panel for a move: it shows the move's icon, stores the pet's pose on OK and clears the
 * pose on cancel.
 */
using UnityEngine;
using UI.PCC.Shop;
using Model;
using Utils;
using UnityEngine.UI;


namespace UI.PCC.Moves {
public class MovesDetail : ShopItemDetail {

	public GameObject moveIcon;

	public override void update() {
		moveIcon.GetComponent<Image>().sprite = _item.sprite;
	}

	public void stopPose() {
		Singleton<User>.Instance.pet.pose = null;
	}

	protected override void oked() {
			Singleton<User>.Instance.storePose();
	}

	protected override void cancelled() {
		stopPose();
	}
}

}
