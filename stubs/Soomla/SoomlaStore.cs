// Stand-in for the Soomla.Store plug-in's set-up: IStoreAssets, SoomlaStore, StoreEvents and StoreInfo (the catalogue).
using System;
using System.Collections.Generic;

namespace Soomla.Store {
	/// <summary>
	/// What the game hands to SoomlaStore.Initialize to describe its catalogue.
	/// </summary>
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public static class SoomlaStore {
		private static bool _initialized;

		static SoomlaStore() {
			UnityEngine.Engine.OnReset += () => _initialized = false;
		}

		/// <summary>
		/// True from Initialize until Engine.OnReset.
		/// </summary>
		public static bool Initialized {
			get { return _initialized; }
		}

		/// <summary>
		/// Builds the catalogue from the assets, then raises StoreEvents.OnSoomlaStoreInitialized.
		/// A second call before a reset is logged and ignored.
		/// </summary>
		public static void Initialize(IStoreAssets storeAssets) {
			if (storeAssets == null) throw new ArgumentNullException(nameof(storeAssets));
			if (_initialized) {
				UnityEngine.Debug.LogWarning("Store: already initialised; Initialize ignored");
				return;
			}
			StoreInfo.load(storeAssets);
			_initialized = true;
			UnityEngine.Debug.Log("Store: catalogue version " + storeAssets.GetVersion() + " with " + StoreInfo.Currencies.Count + " currencies, "
				+ StoreInfo.Goods.Count + " goods, " + StoreInfo.CurrencyPacks.Count + " currency packs");
			StoreEvents.raiseSoomlaStoreInitialized();
		}
	}

	public static class StoreEvents {
		/// <summary>
		/// Raised by SoomlaStore.Initialize once the catalogue is built. Subscribers are dropped on Engine.OnReset.
		/// </summary>
		public static event Action OnSoomlaStoreInitialized;

		static StoreEvents() {
			UnityEngine.Engine.OnReset += () => OnSoomlaStoreInitialized = null;
		}

		internal static void raiseSoomlaStoreInitialized() {
			Action handler = OnSoomlaStoreInitialized;
			if (handler != null) handler();
		}
	}

	/// <summary>
	/// The catalogue given to SoomlaStore.Initialize; the lists are empty before that and after
	/// Engine.OnReset. The lists are the store's own, so sorting one (as the packs view does) sorts the store's.
	/// </summary>
	public static class StoreInfo {
		private static List<VirtualCurrency> _currencies = new List<VirtualCurrency>();
		private static List<VirtualGood> _goods = new List<VirtualGood>();
		private static List<VirtualCurrencyPack> _currencyPacks = new List<VirtualCurrencyPack>();
		private static List<VirtualCategory> _categories = new List<VirtualCategory>();
		private static Dictionary<string, VirtualItem> _items = new Dictionary<string, VirtualItem>();
		private static Dictionary<string, VirtualCategory> _categoryOfGood = new Dictionary<string, VirtualCategory>();

		static StoreInfo() {
			UnityEngine.Engine.OnReset += clear;
		}

		public static List<VirtualCurrency> Currencies {
			get { return _currencies; }
		}

		public static List<VirtualGood> Goods {
			get { return _goods; }
		}

		public static List<VirtualCurrencyPack> CurrencyPacks {
			get { return _currencyPacks; }
		}

		private static void clear() {
			_currencies = new List<VirtualCurrency>();
			_goods = new List<VirtualGood>();
			_currencyPacks = new List<VirtualCurrencyPack>();
			_categories = new List<VirtualCategory>();
			_items = new Dictionary<string, VirtualItem>();
			_categoryOfGood = new Dictionary<string, VirtualCategory>();
		}

		/// <summary>
		/// Item ids must be unique across currencies, goods and packs; a repeated id throws.
		/// </summary>
		internal static void load(IStoreAssets assets) {
			clear();
			foreach (VirtualCurrency currency in assets.GetCurrencies() ?? new VirtualCurrency[0]) {
				addItem(currency);
				_currencies.Add(currency);
			}
			foreach (VirtualGood good in assets.GetGoods() ?? new VirtualGood[0]) {
				addItem(good);
				_goods.Add(good);
			}
			foreach (VirtualCurrencyPack pack in assets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0]) {
				addItem(pack);
				_currencyPacks.Add(pack);
			}
			foreach (VirtualCategory category in assets.GetCategories() ?? new VirtualCategory[0]) {
				_categories.Add(category);
				foreach (string itemId in category.GoodItemIds) {
					_categoryOfGood[itemId] = category;
				}
			}
		}

		private static void addItem(VirtualItem item) {
			if (_items.ContainsKey(item.ItemId)) {
				clear();
				throw new InvalidOperationException("Store catalogue: item id \"" + item.ItemId + "\" is used twice");
			}
			_items.Add(item.ItemId, item);
		}

		/// <summary>
		/// Throws VirtualItemNotFoundException for an id not in the catalogue.
		/// </summary>
		internal static VirtualItem itemById(string itemId) {
			VirtualItem item;
			if (itemId == null || !_items.TryGetValue(itemId, out item)) throw new VirtualItemNotFoundException(itemId);
			return item;
		}

		internal static VirtualCategory categoryOf(string goodItemId) {
			VirtualCategory category;
			_categoryOfGood.TryGetValue(goodItemId, out category);
			return category;
		}
	}
}
