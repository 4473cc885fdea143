using System.Collections.Generic;
using UnityEngine;
using Model;
using Model.Shops;

namespace UI.PCC.Shop {
	/// <summary>
	/// A shop panel: one item view per item of a shop, under the panel's first child's first child (the grid).
	/// </summary>
	public class ShopView : MonoBehaviour {
		public GameObject itemPrefab;

		/// <summary>
		/// Set while the tutorial drives this shop: a tap on an item moves the tutorial on instead.
		/// </summary>
		public GameObject onboarding;

		public void load(string shop, ItemType itemType) {
			Transform grid = transform.GetChild(0).GetChild(0);
			List<GameObject> old = new List<GameObject>();
			foreach (Transform child in grid) {
				old.Add(child.gameObject);
			}
			foreach (GameObject view in old) {
				view.transform.SetParent(null);
				Destroy(view);
			}

			foreach (ShopItem item in Shops.Instance.itemsForShop(shop, itemType)) {
				GameObject view = Instantiate(itemPrefab);
				view.transform.SetParent(grid, false);
				ShopItemView itemView = view.GetComponent("ShopItemView") as ShopItemView;
				itemView.shop = this;
				itemView.item = item;
			}
		}
	}
}
