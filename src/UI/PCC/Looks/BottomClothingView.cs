using System.Collections.Generic;
using UnityEngine;

namespace UI.PCC.Looks {
	/// <summary>
	/// Places the five bottom clothing parts using the offsets and scales of the current bottom
	/// item.
	/// </summary>
	public class BottomClothingView : ClothingView {
		public GameObject hips;
		public GameObject leftUpperBottoms;
		public GameObject rightUpperBottoms;
		public GameObject leftLowerBottoms;
		public GameObject rightLowerBottoms;

		// make sure we don't set too early
		private bool _started = false;

		// set from the outside? always starts as null, because the InventoryItemView will set it passively
		private Model.PetClothingBottom _bottom;

		private void Start() {
			// The order here must match the order of the item's offsets and scales arrays.
			_itemViews = new List<ClothingItemView>();

			// set up the clothing items
			_itemViews.Add(hips.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(leftUpperBottoms.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(rightUpperBottoms.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(leftLowerBottoms.GetComponent("ClothingItemView") as ClothingItemView);
			_itemViews.Add(rightLowerBottoms.GetComponent("ClothingItemView") as ClothingItemView);
			_started = true;

			// in case we got set early
			updateViews();
			_updateClothing();
		}

		public override Model.PetClothingItem clothing {
			get {
				return _bottom;
			}
			set {
				// first one to try and set this that's a bottom will set the internal var_ and call updateViews
				if (value.GetType() == typeof(Model.PetClothingBottom)) {
					_bottom = (Model.PetClothingBottom)value;

					// don't call the regular updateViews, because we need our own behavior
					_updateClothing();
				}
			}
		}

		protected override void updateSubViews() {
			_updateClothing();
		}

		private void _updateClothing() {
			// Nothing is placed until Start has built the item views and a bottom has been set, in
			// either order.
			if (_started && _bottom != null) {
				// using hard coded positions
				Vector2[] positions = _bottom.offsets;
				Vector2[] scales = _bottom.scales;
				for (int i = 0; i < _itemViews.Count; i++) {
					// this is weird, but it took me forever to figure it out
					// trying to access both the transform AND its position it ends up modifying them wrong
					_itemViews[i].transform.localPosition = new Vector3(positions[i].x, positions[i].y, _itemViews[i].transform.localPosition.z);
					_itemViews[i].transform.localScale = new Vector3(scales[i].x, scales[i].y, 1);
				}
			}
		}
	}
}
