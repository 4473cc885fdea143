// Stand-in for the Soomla.Store plug-in's catalogue items: currencies, goods, currency packs and categories.
using System;
using System.Collections.Generic;

namespace Soomla.Store {
	public abstract class VirtualItem {
		public readonly string Name;
		public readonly string Description;
		public readonly string ItemId;

		protected VirtualItem(string name, string description, string itemId) {
			if (string.IsNullOrEmpty(itemId)) throw new ArgumentException("A virtual item needs an item id", nameof(itemId));
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) {
		}
	}

	/// <summary>
	/// An item that can be bought; how it is paid for is its PurchaseType.
	/// </summary>
	public abstract class PurchasableVirtualItem : VirtualItem {
		public readonly PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) {
			if (purchaseType == null) throw new ArgumentNullException(nameof(purchaseType));
			PurchaseType = purchaseType;
		}

		/// <summary>
		/// Pays with the item's PurchaseType and, once paid, hands the item over. A refused or unpaid
		/// purchase is logged and changes nothing.
		/// </summary>
		public void Buy(string payload) {
			if (!canBuy()) return;
			if (PurchaseType.pay(this, payload)) deliver();
		}

		internal virtual bool canBuy() {
			return true;
		}

		internal abstract void deliver();
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
		}

		internal override void deliver() {
			StoreInventory.GiveItem(ItemId, 1);
		}
	}

	/// <summary>
	/// A good that is used up, such as food; each purchase adds one to the balance.
	/// </summary>
	public class SingleUseVG : VirtualGood {
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
		}
	}

	/// <summary>
	/// A good owned at most once (balance 0 or 1) that can be equipped while owned.
	/// </summary>
	public class EquippableVG : VirtualGood {
		/// <summary>
		/// LOCAL: equipping leaves other goods alone. CATEGORY: equipping unequips the other goods
		/// of the same VirtualCategory. GLOBAL: equipping unequips every other equippable good.
		/// </summary>
		public enum EquippingModel { LOCAL, CATEGORY, GLOBAL }

		public readonly EquippingModel Equipping;

		public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
			Equipping = equippingModel;
		}

		internal override bool canBuy() {
			if (StoreInventory.GetItemBalance(ItemId) > 0) {
				UnityEngine.Debug.Log("Store: " + ItemId + " is already owned; not bought again");
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// A bundle of currency, usually bought with real money: buying it adds CurrencyAmount of
	/// the currency CurrencyItemId.
	/// </summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public readonly int CurrencyAmount;
		public readonly string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		internal override void deliver() {
			StoreInventory.GiveItem(CurrencyItemId, CurrencyAmount);
		}
	}

	/// <summary>
	/// A named group of goods; with EquippingModel.CATEGORY at most one of them is equipped.
	/// </summary>
	public class VirtualCategory {
		public readonly string Name;
		public readonly List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds) {
			Name = name;
			GoodItemIds = goodItemIds ?? new List<string>();
		}
	}

	public class VirtualItemNotFoundException : Exception {
		public readonly string ItemId;

		public VirtualItemNotFoundException(string itemId) : base("No virtual item with item id \"" + itemId + "\" in the store catalogue") {
			ItemId = itemId;
		}
	}
}
