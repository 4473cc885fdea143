// Stand-in for the Soomla.Store plug-in's purchase types: paying with real money (market) or with a virtual item.
using System;
using System.Globalization;

namespace Soomla.Store {
	public abstract class PurchaseType {
		/// <summary>
		/// Takes payment for one item; false when the purchase is refused or not paid (nothing changes then).
		/// </summary>
		internal abstract bool pay(PurchasableVirtualItem item, string payload);
	}

	/// <summary>
	/// A product as the app store knows it. No app store answers here, so MarketPriceAndCurrency
	/// (the store's localised price text) stays empty.
	/// </summary>
	public class MarketItem {
		public readonly string ProductId;
		public readonly double Price;
		public readonly string MarketPriceAndCurrency = string.Empty;

		public MarketItem(string productId, double price) {
			ProductId = productId;
			Price = price;
		}
	}

	/// <summary>
	/// A real-money purchase. There is no billing service: the purchase is logged and left unpaid,
	/// unless a test has set Billing.paysForTests.
	/// </summary>
	public class PurchaseWithMarket : PurchaseType {
		public readonly MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem(productId, price);
		}

		internal override bool pay(PurchasableVirtualItem item, string payload) {
			string what = "Billing: " + MarketItem.ProductId + " for " + MarketItem.Price.ToString("0.00", CultureInfo.InvariantCulture)
				+ " (item " + item.ItemId + ", payload \"" + payload + "\")";
			if (!Billing.paysForTests) {
				UnityEngine.Debug.Log(what + " not paid: no billing service");
				return false;
			}
			UnityEngine.Debug.Log(what + " paid");
			return true;
		}
	}

	/// <summary>
	/// Paid with Amount of the currency or good TargetItemId; refused when the balance is short.
	/// </summary>
	public class PurchaseWithVirtualItem : PurchaseType {
		public readonly string TargetItemId;
		public readonly int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount) {
			TargetItemId = targetItemId;
			Amount = amount;
		}

		internal override bool pay(PurchasableVirtualItem item, string payload) {
			int balance = StoreInventory.GetItemBalance(TargetItemId);
			if (balance < Amount) {
				UnityEngine.Debug.LogError("Store: cannot buy " + item.ItemId + ": it costs " + Amount + " " + TargetItemId + ", balance is " + balance);
				return false;
			}
			StoreInventory.TakeItem(TargetItemId, Amount);
			return true;
		}
	}

	/// <summary>
	/// Switch for tests only: when true, real-money purchases count as paid. Reset by Engine.OnReset.
	/// </summary>
	public static class Billing {
		public static bool paysForTests;

		static Billing() {
			UnityEngine.Engine.OnReset += () => paysForTests = false;
		}
	}
}
