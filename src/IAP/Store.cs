/*
 * Drives the wallet panels on top of the Soomla store: it initializes the store once, grants a
 * starting balance on first play, switches between the purchase view and the send-KIPPs-home view,
 * and sends an amount to the server. The slider sets _kippsToSend through _updateKippsText, and
 * send later transmits that same value and removes it from the local Soomla balance, so the number
 * shown is the number sent.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;

namespace IAP {

    public class Store : MonoBehaviour {
        private const int STARTING_KIPPS = 2500;
		private const string SEND_KIPPS_ERROR = "Could not send KIPPs - please check your network settings";

        public GameObject iap;
        public GameObject purchase;
        public GameObject sendKippsHome;
        public GameObject kippsText;
        public GameObject kippsSlider;
        public GameObject loading;
        public GameObject error;
		public GameObject version;

        private int _kippsToSend;
        private GoogleAnalyticsV3 _googleAnalytics;
		public static int MINIMUM_KIPPS_CAN_SEND = 500;
		private Dictionary<string, bool> itemsAffordability;

        /// <summary>
        /// Subscribes before calling Initialize so the initialization event is not missed; if the
        /// store is already initialized, nothing is subscribed and no grant happens from here.
        /// </summary>
        private void Start() {
			if (!SoomlaStore.Initialized) {
                StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
                SoomlaStore.Initialize(new StoreAssets());
			}
			_googleAnalytics = (GoogleAnalyticsV3)FindObjectOfType( typeof( GoogleAnalyticsV3 ) );
            
		}
        public void onSoomlaStoreInitialized()
        {
          

                // STARTING_KIPPS goes to the first currency only when this is a first play, at
                // least one currency exists and the balance is zero; a missing item id is just
                // logged.
                if (Singleton<Model.User>.Instance.firstPlay &&
                    StoreInfo.Currencies.Count > 0 && Singleton<Model.User>.Instance.kipps == 0)
                {
                    try
                    {
                        StoreInventory.GiveItem(StoreInfo.Currencies[0].ItemId, STARTING_KIPPS);
                    }
                    catch (VirtualItemNotFoundException e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
            
        }
       

        public void showPurchase()
        {
            if (_googleAnalytics != null)
            {
                _googleAnalytics.LogEvent("Wallet", "Open", string.Empty, Singleton<Model.User>.Instance.kipps);
            }
            iap.SetActive(true);
            purchase.SetActive(true);
        }

        public void hideIAP()
        {
            loading.SetActive(false);
            error.SetActive(false);
            sendKippsHome.SetActive(false);
            iap.SetActive(false);
        }

        /// <summary>
        /// Logged-out users are sent to the Join scene; otherwise the amount text is recomputed
        /// from the current slider position as the panel opens.
        /// </summary>
        public void showSendKippsHome()
        {
            if (Singleton<Model.User>.Instance.isLoggedIn)
            {
                iap.SetActive(true);
                purchase.SetActive(false);
                sendKippsHome.SetActive(true);
                _updateKippsText();
				version.GetComponent<Text> ().text = Utils.Builder.versionString;
            }
            else
            {
                GetComponent<SceneLoader>().LoadScene("Join");
            }
        }

        public void sendKipps()
        {
            StartCoroutine(send());
        }

        IEnumerator send()
        {
            loading.SetActive(true);
            // Waits for the API coroutine to finish, then reads its outcome from that singleton's
            // success and response fields.
            yield return StartCoroutine(Singleton<Network.API>.Instance.sendKipps(Singleton<Model.User>.Instance.avatarId, Singleton<Model.User>.Instance.token, _kippsToSend));
            loading.SetActive(false);

            if (Singleton<Network.API>.Instance.success)
            {
                Singleton<Model.User>.Instance.token = (string)Singleton<Network.API>.Instance.response["token"];
                if (StoreInfo.Currencies.Count > 0)
                {
                    if (_googleAnalytics != null)
                    {
                        _googleAnalytics.LogEvent("Wallet", "Send", string.Empty, _kippsToSend);
                    }
                    // The local balance is reduced only after the server reports success; on
                    // failure the panel stays open with the error message and nothing is deducted.
                    StoreInventory.TakeItem(StoreInfo.Currencies[0].ItemId, _kippsToSend);
                }
                hideIAP();
            }
            else
            {
                error.SetActive(true);
                error.GetComponentInChildren<Text>().text = SEND_KIPPS_ERROR;
            }
        }

        public void kippSliderChanged()
        {
            _updateKippsText();
        }

        private void _updateKippsText()
        {
            float percentage = kippsSlider.GetComponent<Slider>().value;
            int kipps = Singleton<Model.User>.Instance.kipps;
            _kippsToSend = kipps;

            // Balances of 100 or less are sent whole, ignoring the slider. Otherwise the slider's
            // share, minus 50, is truncated to a multiple of 100: 2500 KIPPs at 0.5 gives 1250,
            // then 1200, then 12 by integer division, then 1200; at 0, -50/100 truncates toward
            // zero to 0.
            if (kipps > 100)
            {
                _kippsToSend = ((int)(kipps * percentage) - 50) / 100 * 100;
            }
            kippsText.GetComponent<Text>().text = string.Format("{0:n0}", _kippsToSend);
        }
    }
}
