/*
 * Controls the pet-naming scene. It logs the screen to Google Analytics when a tracker exists,
 * shows or hides the loading overlay, and saves the user on quit. done stores the name segments
 * from PetNameSpinners and then picks the next scene.
 */
using UnityEngine;

namespace UI.PetName {
    public class PetName : MonoBehaviour {

        public GameObject loading;
        public GameObject spinners;

        private GoogleAnalyticsV3 _googleAnalytics;

        void Start() {
            _googleAnalytics = (GoogleAnalyticsV3) FindObjectOfType(typeof(GoogleAnalyticsV3));
            if (_googleAnalytics != null) {
                _googleAnalytics.LogScreen("PetName");
            }
        }

        void OnApplicationQuit() {
            Model.User.Instance.save();
        }

        public void showLoading() {
            loading.SetActive(true);
        }

        public void hideLoading() {
            loading.SetActive(false);
        }

        /// <summary>
        /// The segments are stored first, then routing follows: logged-in users go to PCC.
        /// Logged-out users whose tempSelected is 0 get that pet added and go to PCC. Any other
        /// logged-out choice sets the join message and goes to Join.
        /// </summary>
        public void done() {
            PetNameSpinners segments = spinners.GetComponent("PetNameSpinners") as PetNameSpinners;
            Model.User.Instance.petNameSelected(segments.segments());

            SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
            if (Model.User.Instance.isLoggedIn) {
                sceneLoader.LoadScene("PCC");
            } else {
                if (Model.User.Instance.tempSelected == 0) {
                    // No registered? Register custom tordaria then.
                    Model.User.Instance.addTempSelectedPet();
                    sceneLoader.LoadScene("PCC");
                } else {
                    Model.User.Instance.joinMessage = Model.User.REGISTER_FIRST_PLAY;
                    sceneLoader.LoadScene("Join");
                }
            }
        }

        /// <summary>
        /// Plays the AudioSource on this object, which must exist or GetComponent returns null.
        /// </summary>
        public void playButtonSound() {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
