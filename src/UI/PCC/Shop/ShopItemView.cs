/*
 * Shows one shop item and passes pointer input to it. Setting item fills the icon and name once,
 * while Update rewrites the price text and the worn tick every frame from the item's own flags.
 * Click, down, drag and up go to the item's matching action with this view, except that a click
 * while the shop's onboarding object is active advances the onboarding instead; an unset shop
 * counts as no onboarding.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Model.Shops;

namespace UI.PCC.Shop {
	/// <summary>
	/// One item in a shop panel: its icon, name and price (or OWNED), a tick while worn, and the taps and drags that
	/// reach the item.
	/// </summary>
	public class ShopItemView : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IDragHandler, IPointerUpHandler {
		private const string OWNED = "OWNED";

		public GameObject icon;
		public GameObject nameText;
		public GameObject priceText;
		public GameObject tick;

		private ShopItem _item;
		private ShopView _shop;

		public ShopItem item {
			get { return _item; }
			set {
				_item = value;
				icon.GetComponent<Image>().sprite = _item.sprite;
				nameText.GetComponent<Text>().text = _item.name;
			}
		}

		public ShopView shop {
			set { _shop = value; }
		}

		private void Update() {
			if (_item != null) {
				// Purchasable items show the price with group separators, for example 1500 as
				// "1,500" in an English culture; any other item shows OWNED.
				priceText.GetComponent<Text>().text = _item.isPurchasable ? string.Format("{0:n0}", _item.price) : OWNED;
				tick.SetActive(_item.isEquipped);
			}
		}

		public void pointerClick() {
			_item.clickAction(this);
		}

		public void OnPointerClick(PointerEventData eventData) {
			if (_shop != null && _shop.onboarding != null && _shop.onboarding.activeSelf) {
				(_shop.onboarding.GetComponent("BaseOnboarding") as BaseOnboarding).next();
			} else {
				pointerClick();
			}
		}

		public void OnPointerDown(PointerEventData eventData) {
			_item.downAction(this);
		}

		public void OnDrag(PointerEventData eventData) {
			_item.dragAction(this);
		}

		public void OnPointerUp(PointerEventData eventData) {
			_item.upAction(this);
		}
	}
}
