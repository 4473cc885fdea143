/*
 * Base for a clothing view that fans shared state out to the ClothingItemViews listed by a
 * subclass. Each setter stores its value and pushes it to every item view, but only once the list
 * exists; until then the values are kept and replayed later by updateViews. Setting item runs
 * updateViews, which pushes all five values to each item view and then calls the subclass hook.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;
using Model.Shops;

namespace UI.PCC.Looks {
public abstract class ClothingView : MonoBehaviour {

	protected List<ClothingItemView> _itemViews;

	private Model.Shops.LooksItem _item;
	public Model.Shops.LooksItem item {
		get {
			return _item;
		}
		set {
			_item = value;
			updateViews();
		}
	}

	private Model.Tint _tint;
	public Model.Tint tint {
		get {
			return _tint;
		}
		set {
			_tint = value;
			if (_itemViews != null) {
				foreach (ClothingItemView view in _itemViews) {
					view.tint = _tint;
				}
			}
		}
	}

	private string _spriteView;
	public string spriteView {
		get {
			return _spriteView;
		}
		set {
			_spriteView = value;
			if (_itemViews != null) {
				foreach (ClothingItemView view in _itemViews) {
					view.spriteView = _spriteView;
				}
			}
		}
	}

	private float _alpha;
	public float alpha {
		get {
			return _alpha;
		}
		set {
			_alpha = value;
			if (_itemViews != null) {
				foreach (ClothingItemView view in _itemViews) {
					view.alpha = _alpha;
				}
			}
		}
	}

	private Model.PetClothingItem _clothing;
	public virtual Model.PetClothingItem clothing {
		get {
			return _clothing;
		}
		set {
			_clothing = value;
			if (_itemViews != null) {
				foreach (ClothingItemView view in _itemViews) {
					view.clothing = _clothing;
				}
			}
		}
	}

	protected void updateViews() {
		if (_itemViews != null) {
			foreach (ClothingItemView itemView in _itemViews) {
				// Sprite view is set before item, because the item setter refreshes sprites and
				// loads the head mask using the view it already holds.
				itemView.spriteView = _spriteView;
				itemView.item = _item;
				itemView.tint = _tint;
				itemView.alpha = _alpha;
				itemView.clothing = _clothing;
			}
			// The hook runs only when the item-view list exists.
			updateSubViews();
		}
	}
	
	protected abstract void updateSubViews();

}
}
