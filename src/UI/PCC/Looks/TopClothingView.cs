/*
 * Clothing view for tops, with five item views: body, two sleeves and two lower sleeves. Their
 * list order matches the indices of the PetClothingTop offset and scale arrays. The clothing
 * override accepts only PetClothingTop values and positions and scales each part itself. For the
 * body part it also moves the z depth in or out for capes.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;
using Model.Shops;
using UI.PCC.Shop;

namespace UI.PCC.Looks {
	public class TopClothingView : ClothingView {

		private const float CAPE_Z_POSITION = -9f;
		private const float DEFAULT_Z_POSITION = -6.7f;

		public GameObject body;
		public GameObject leftSleeve;
		public GameObject rightSleeve;
		public GameObject leftLowerSleeve;
		public GameObject rightLowerSleeve;

		private bool _started = false;
		
		void Start() {
			_itemViews = new List<ClothingItemView>();
			_itemViews.Add(body.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(leftSleeve.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(rightSleeve.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(leftLowerSleeve.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(rightLowerSleeve.GetComponent("ClothingItemView") as ClothingItemView);
			_started = true;
			
			updateViews();
			_updateClothing();
		}
		
		private Model.PetClothingTop _top;
		public override Model.PetClothingItem clothing {
			get {
				return _top;
			}
			set {
				// The base clothing field is never assigned here, so updateViews hands the item
				// views null, which they ignore; all placement comes from _updateClothing.
				if (value.GetType() == typeof(Model.PetClothingTop)) {
					_top = (Model.PetClothingTop) value;
					_updateClothing();
				}
			}
		}
		
		protected override void updateSubViews() {
			_updateClothing();
		}
		
		private void _updateClothing() {
			if (_started && _top != null) {
				var offsets = _top.offsets;
				var scales = _top.scales;
				for (var i = 0; i < _itemViews.Count; i++) {
					var z = _itemViews[i].transform.localPosition.z;
					// Only the body part (index 0) is adjusted. A z left at the cape depth goes
					// back to the default, then any item id containing "cape" sets the cape depth;
					// for example, a cape at -9 followed by a tee gives -6.7.
					if (i == 0 && item != null && item.itemId != null) {
						if (z == CAPE_Z_POSITION) {
							z = DEFAULT_Z_POSITION;
						}
						if (item.itemId.Contains("cape")) {  // HACKHACKHACK.  Cape somethings special!
							z = CAPE_Z_POSITION;
						}
					}
					// offsets and scales must have at least as many entries as there are item
					// views, that is five.
					_itemViews[i].transform.localPosition = new Vector3(offsets[i].x, offsets[i].y, z);
					_itemViews[i].transform.localScale = new Vector3(scales[i].x, scales[i].y, 1.0f);
				}
			}
		}
	}
}
