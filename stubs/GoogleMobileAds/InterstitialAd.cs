// Stand-in for the mobile ads plug-in's GoogleMobileAds.Api interstitials (no ad network): loading and showing are logged.
using System;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		private AdRequest() {
		}

		public class Builder {
			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message { get; set; }
	}

	/// <summary>
	/// LoadAd makes the ad ready at once; Show logs it and uses it up. A destroyed ad, or a load
	/// without a request, fails through AdFailedToLoad.
	/// </summary>
	public class InterstitialAd {
		private readonly string _adUnitId;
		private bool _loaded;
		private bool _destroyed;

		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd(string adUnitId) {
			_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request) {
			if (_destroyed || request == null) {
				_loaded = false;
				EventHandler<AdFailedToLoadEventArgs> handler = AdFailedToLoad;
				if (handler != null) handler(this, new AdFailedToLoadEventArgs { Message = _destroyed ? "Ad was destroyed" : "No ad request" });
				return;
			}
			_loaded = true;
			UnityEngine.Debug.Log("Ad: interstitial " + _adUnitId + " loaded");
		}

		public bool IsLoaded() {
			return _loaded;
		}

		public void Show() {
			if (!_loaded) return;
			_loaded = false;
			UnityEngine.Debug.Log("Ad: interstitial " + _adUnitId + " shown");
		}

		public void Destroy() {
			_loaded = false;
			_destroyed = true;
		}
	}
}
