using UnityEngine;
using Model;
using Model.Shops;

namespace UI.PCC.Shop {
	/// <summary>
	/// Opens and closes the PCC shop panels and their detail panels; the shops list the items of the pet's outfit type.
	/// </summary>
	public class ShopPanels : MonoBehaviour {
		public GameObject foodPanel;
		public GameObject looksPanel;
		public GameObject movesPanel;
		public GameObject looksDetail;
		public GameObject movesDetail;

		private void Start() {
			if (Model.Petwalk.Petwalk.Instance.openShop) {
				openLooks();
			}
		}

		public void openFood() {
			_open(foodPanel, "food");
		}

		public void openLooks() {
			_open(looksPanel, "looks");
		}

		public void openMoves() {
			_open(movesPanel, "moves");
		}

		public void closeAll() {
			foodPanel.SetActive(false);
			looksPanel.SetActive(false);
			movesPanel.SetActive(false);
			looksDetail.SetActive(false);
			movesDetail.SetActive(false);
		}

		public void openLooksDetail(LooksItem item) {
			_openDetail(looksDetail, item);
		}

		public void openMovesDetail(MovesItem item) {
			_openDetail(movesDetail, item);
		}

		/// <summary>
		/// Go Incredible, and back: the pet changes into its other outfit and the shops list that outfit's items.
		/// </summary>
		public void toggleIncredible() {
			Pet pet = Singleton<User>.Instance.pet;
			pet.outfitType = (pet.outfitType == ItemType.Normal) ? ItemType.Incredible : ItemType.Normal;
			closeAll();
		}

		private void _open(GameObject panel, string shop) {
			closeAll();
			panel.SetActive(true);
			ShopView view = panel.GetComponent("ShopView") as ShopView;
			view.load(shop, Singleton<User>.Instance.pet.outfitType);
		}

		private void _openDetail(GameObject detail, EquippableItem item) {
			closeAll();
			ShopItemDetail itemDetail = detail.GetComponent("ShopItemDetail") as ShopItemDetail;
			itemDetail.item = item;
			detail.SetActive(true);
			itemDetail.update();
		}
	}
}
