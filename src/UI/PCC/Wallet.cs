/*
 * Polls the user's kipps balance every 0.2 seconds. When the balance changes, it shows the new
 * value in the child Text with digit grouping and plays a sound, except on the first reading.
 */
using UnityEngine;
using System.Collections;
using Network;

namespace UI.PCC {
    public class Wallet : MonoBehaviour {

        private const float WALLET_REFRESH_INTERVAL = 0.2f;

        public GameObject sound;

        private IEnumerator Start() {
            API.Instance.up();
            Model.Pets.Instance.up ();

            UnityEngine.UI.Text text = gameObject.GetComponentInChildren<UnityEngine.UI.Text>();
            AudioSource source = sound.GetComponent<AudioSource>();

            int lastKipps = -1;

            while (true) {
                int kipps = Model.User.Instance.kipps;

                if (kipps != lastKipps) {
                    AudioClip clip;
                    // A rise loads the "buy" clip and a fall loads the other one. On the first
                    // pass -1 is below the balance, so "buy" is loaded but not played.
                    if (lastKipps < kipps) {
                        clip = Resources.Load<AudioClip>("Audio/buy");
                    } else {
                        clip = Resources.Load<AudioClip>("Audio/purchase_item_success");
                    }
                    source.clip = clip;

                    // The "n0" format groups thousands and drops decimals, so 12345 shows as
                    // "12,345" under an English culture.
                    text.text = string.Format("{0:n0}", kipps);

                    if (lastKipps >= 0) {
                        source.Play();
                    }

                    lastKipps = kipps;
                }

                yield return new WaitForSeconds(WALLET_REFRESH_INTERVAL);
            }
        }

    }

}
