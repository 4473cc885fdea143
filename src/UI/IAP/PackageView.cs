/*
 * Shows one purchasable currency pack on the in-app purchase screen. Assigning pack fills the
 * amount label, the price text on the buy button and a sprite tier chosen by amount, and hooks the
 * button to buyClicked. Buying logs an analytics event, hides the store screen through the scene's
 * Store object, then starts the pack's purchase.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Soomla.Store;

using IAP;

using Utils.Sprites;

namespace UI.IAP {
	public class PackageView : MonoBehaviour {
		/// <summary>
		/// Ascending lower bounds for the sprite tiers; spriteForAmount keeps the last index whose
		/// bound the amount strictly exceeds.
		/// </summary>
		private static int[] THRESHOLDS = new int[] {0,5000,10000,15000,25000};

		public GameObject kipps;
		public GameObject image;
		public GameObject buy;

		private GoogleAnalyticsV3 _googleAnalytics;

		private VirtualCurrencyPack _pack;

		public VirtualCurrencyPack pack {
			get {
				return _pack;
			}
			set {
				_pack = value;

				kipps.GetComponent<Text>().text = string.Format("{0:n0}", _pack.CurrencyAmount);
				
				// Prefers the market's localized price string; when that is null or empty, falls
				// back to the raw price with two decimals, e.g. 1.99.
				string buttonLabel = ((PurchaseWithMarket)_pack.PurchaseType).MarketItem.MarketPriceAndCurrency;
				if (string.IsNullOrEmpty(buttonLabel)) {
					buttonLabel = ((PurchaseWithMarket)_pack.PurchaseType).MarketItem.Price.ToString("0.00");
				}

				buy.GetComponent<Button>().onClick.AddListener(buyClicked);

				Text buyText = buy.GetComponentInChildren<Text>();
				if (buyText != null) {
					buyText.text = buttonLabel;
				}

				// sprite for left or right
				image.GetComponent<Image>().sprite = spriteForAmount(_pack.CurrencyAmount);
			}
		}

		public void buyClicked() {
			if (_googleAnalytics == null) {
				// The analytics object is looked up on first click and cached; if none exists, the
				// event is skipped and the purchase still proceeds.
				_googleAnalytics = (GoogleAnalyticsV3)FindObjectOfType(typeof(GoogleAnalyticsV3));
			}

			if (_googleAnalytics != null) {
				_googleAnalytics.LogEvent("Wallet", "Purchase", string.Empty, Model.User.Instance.kipps);
			}

			// hide the IAP screen
			global::IAP.Store store = (global::IAP.Store)FindObjectOfType(typeof(global::IAP.Store));
			if (store != null) {
				store.hideIAP();
			}

			// Passes the formatted amount label text, e.g. "10,000", as the string argument to
			// Buy.
			_pack.Buy(kipps.GetComponent<Text>().text);
		}

		private Sprite spriteForAmount(int kipps) {
			int index = 0;

			for (int i = 0; i < THRESHOLDS.Length; i++) {
				// The comparison is strict, so 0 and exactly 5000 both give index 0, while 12000
				// passes 0, 5000 and 10000 and ends at index 2.
				if (kipps > THRESHOLDS[i]) {
					index = i;
				}
			}

			return Singleton<SpriteLoader>.Instance.getUiSprite("package", index.ToString());
		}
	}
}
