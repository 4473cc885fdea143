// Stand-in for the Soomla.Store plug-in's StoreInventory: balances, purchases and equipping, kept in PlayerPrefs.
using UnityEngine;

namespace Soomla.Store {
	/// <summary>
	/// Every call needs an item id from the catalogue (see SoomlaStore.Initialize); any other id
	/// throws VirtualItemNotFoundException. The two reads (GetItemBalance, IsVirtualGoodEquipped)
	/// are the exception: before Initialize they answer from the saved values without checking the
	/// id, so views that poll the balance may start before the store does. Balances of currencies
	/// and goods, and which goods are equipped, live in PlayerPrefs under "store.balance.&lt;itemId&gt;"
	/// and "store.equipped.&lt;itemId&gt;".
	/// </summary>
	public static class StoreInventory {
		private const string BALANCE_KEY = "store.balance.";
		private const string EQUIPPED_KEY = "store.equipped.";

		/// <summary>
		/// A currency pack has no balance of its own and reads as 0.
		/// </summary>
		public static int GetItemBalance(string itemId) {
			if (!SoomlaStore.Initialized) return PlayerPrefs.GetInt(BALANCE_KEY + itemId, 0);
			VirtualItem item = StoreInfo.itemById(itemId);
			if (item is VirtualCurrencyPack) return 0;
			return PlayerPrefs.GetInt(BALANCE_KEY + itemId, 0);
		}

		/// <summary>
		/// Adds to a currency or good; an equippable good's balance stops at 1. Giving a currency
		/// pack gives its currency amount times amount.
		/// </summary>
		public static void GiveItem(string itemId, int amount) {
			VirtualItem item = StoreInfo.itemById(itemId);
			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack != null) {
				GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
				return;
			}
			int balance = PlayerPrefs.GetInt(BALANCE_KEY + itemId, 0) + amount;
			if (item is EquippableVG && balance > 1) balance = 1;
			setBalance(item, balance);
		}

		/// <summary>
		/// Takes from a currency or good, never below 0. An equippable good taken to 0 is unequipped.
		/// </summary>
		public static void TakeItem(string itemId, int amount) {
			VirtualItem item = StoreInfo.itemById(itemId);
			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack != null) {
				TakeItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
				return;
			}
			setBalance(item, PlayerPrefs.GetInt(BALANCE_KEY + itemId, 0) - amount);
		}

		public static void BuyItem(string itemId) {
			BuyItem(itemId, string.Empty);
		}

		/// <summary>
		/// Buys through the item's PurchaseType. A short balance, an equippable already owned or an
		/// unpaid real-money purchase is logged and changes nothing.
		/// </summary>
		public static void BuyItem(string itemId, string payload) {
			VirtualItem item = StoreInfo.itemById(itemId);
			PurchasableVirtualItem purchasable = item as PurchasableVirtualItem;
			if (purchasable == null) {
				Debug.LogError("Store: " + itemId + " cannot be bought");
				return;
			}
			purchasable.Buy(payload);
		}

		/// <summary>
		/// Needs the good owned. With EquippingModel.CATEGORY the other goods of its category are
		/// unequipped; with GLOBAL every other equippable good is.
		/// </summary>
		public static void EquipVirtualGood(string goodItemId) {
			EquippableVG good = equippable(goodItemId);
			if (good == null) return;
			if (GetItemBalance(goodItemId) <= 0) {
				Debug.LogError("Store: cannot equip " + goodItemId + ": it is not owned");
				return;
			}
			if (good.Equipping == EquippableVG.EquippingModel.CATEGORY) {
				VirtualCategory category = StoreInfo.categoryOf(goodItemId);
				if (category != null) {
					foreach (string otherId in category.GoodItemIds) {
						if (otherId != goodItemId) setEquipped(otherId, false);
					}
				}
			} else if (good.Equipping == EquippableVG.EquippingModel.GLOBAL) {
				foreach (VirtualGood other in StoreInfo.Goods) {
					if (other.ItemId != goodItemId && other is EquippableVG) setEquipped(other.ItemId, false);
				}
			}
			setEquipped(goodItemId, true);
		}

		public static void UnEquipVirtualGood(string goodItemId) {
			if (equippable(goodItemId) == null) return;
			setEquipped(goodItemId, false);
		}

		/// <summary>
		/// False for a good that is not equippable.
		/// </summary>
		public static bool IsVirtualGoodEquipped(string goodItemId) {
			if (SoomlaStore.Initialized) StoreInfo.itemById(goodItemId);
			return PlayerPrefs.GetInt(EQUIPPED_KEY + goodItemId, 0) != 0;
		}

		private static EquippableVG equippable(string goodItemId) {
			EquippableVG good = StoreInfo.itemById(goodItemId) as EquippableVG;
			if (good == null) Debug.LogError("Store: " + goodItemId + " is not an equippable good");
			return good;
		}

		private static void setBalance(VirtualItem item, int balance) {
			if (balance < 0) balance = 0;
			PlayerPrefs.SetInt(BALANCE_KEY + item.ItemId, balance);
			if (balance == 0 && item is EquippableVG) setEquipped(item.ItemId, false);
		}

		private static void setEquipped(string goodItemId, bool equipped) {
			string key = EQUIPPED_KEY + goodItemId;
			if (equipped) {
				PlayerPrefs.SetInt(key, 1);
			} else if (PlayerPrefs.HasKey(key)) {
				PlayerPrefs.DeleteKey(key);
			}
		}
	}
}
