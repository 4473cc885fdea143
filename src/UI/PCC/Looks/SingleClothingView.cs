/*
 * Clothing view with a single item view, used for the head and each foot; its sub-view hook does
 * nothing.
 */
using UnityEngine;
using Model;
using Model.Shops;
using System.Collections.Generic;
using UI.PCC.Shop;

namespace UI.PCC.Looks {
	public class SingleClothingView : ClothingView {
		
		public GameObject singleItem;
		
		void Start() {
			_itemViews = new List<ClothingItemView>();
			_itemViews.Add(singleItem.GetComponent("ClothingItemView") as ClothingItemView);
			updateViews();
		}
		
		protected override void updateSubViews() {
		}
	}
}
