using UnityEngine;
using Model;
using Model.Shops;

namespace UI.PCC.Shop {
	/// <summary>
	/// The panel of the look or move being tried: OK buys the item when it is not owned yet, uses it and closes; cancel undoes the
	/// trial and closes.
	/// </summary>
	public abstract class ShopItemDetail : MonoBehaviour {
		protected EquippableItem _item;

		public EquippableItem item {
			get { return _item; }
			set { _item = value; }
		}

		public abstract void update();

		/// <summary>
		/// Kept as worn: the pet enjoys its new look.
		/// </summary>
		protected virtual void oked() {
			Singleton<User>.Instance.pet.emotions.wear();
		}

		protected abstract void cancelled();

		public void ok() {
			_item.buy();
			_item.use();
			oked();
			gameObject.SetActive(false);
		}

		public void cancel() {
			cancelled();
			gameObject.SetActive(false);
		}
	}
}
