/*
 * Keeps an interstitial ad loaded for the PCC screen: Start loads one, showInterstitial shows it
 * only once loading has finished, logs an analytics event and immediately requests the next one,
 * and OnDestroy releases the current ad.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace UI.PCC {
	public class AdMob : MonoBehaviour {
		private const string PCC_INTERSTITIAL_AD_UNIT_ID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

		private InterstitialAd _adView;

		private GoogleAnalyticsV3 _googleAnalytics;

		// Use this for initialization
		private void Start () {
			_googleAnalytics = (GoogleAnalyticsV3)FindObjectOfType(typeof(GoogleAnalyticsV3));
			_loadAd();
		}

		private void OnDestroy() {
			if (_adView != null) {
				_adView.Destroy();
			}
		}

		public void showInterstitial() {
			if (_adView != null && _adView.IsLoaded()) {
				if (_googleAnalytics != null) {
					_googleAnalytics.LogEvent("PCC", "Ad", string.Empty, 0);
				}
				_adView.Show();
				_loadAd();
			}
		}

		private void _loadAd() {
			// Any previous ad object is destroyed before a new one is created, so only one is held
			// at a time.
			if (_adView != null) {
				_adView.Destroy();
			}
			_adView = new InterstitialAd(PCC_INTERSTITIAL_AD_UNIT_ID);

			AdRequest request = new AdRequest.Builder().Build();

			// Load failures are only logged; IsLoaded then stays false, so showInterstitial does
			// nothing until a later load succeeds.
			_adView.AdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>(adFailedToLoad);

			_adView.LoadAd(request);
		}

		private void adFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
			Debug.LogError("Could not load interstitial ad: " + e.Message);
		}
	}
}
