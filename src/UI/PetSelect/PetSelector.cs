/*
 * Holds the browsing index into the Pets list for the pet-select screen, starting at the user's
 * current pet. next and prev move within 0 to count-1. select goes to naming for a pet the user
 * doesn't own, or makes an owned pet the selection and goes to PCC.
 */
using Model;
using UnityEngine;

namespace UI.PetSelect {
    public class PetSelector : MonoBehaviour {

        private GoogleAnalyticsV3 _googleAnalytics;
        private int _currentIndex;

        public void Start() {
            _currentIndex = Model.Pets.Instance.petIndexWithName(Model.User.Instance.pet.baseName);
           
            _googleAnalytics = (GoogleAnalyticsV3) FindObjectOfType(typeof(GoogleAnalyticsV3));
            if (_googleAnalytics != null) {
                _googleAnalytics.LogScreen("PetSelect");
            }
        }

        void OnApplicationQuit() {
            Model.User.Instance.save();
        }

        public int currentIndex {
            get {
                return _currentIndex;
            }
        }

        public Pet current {
            get {
                return Model.Pets.Instance.get(_currentIndex);
            }
        }

        public bool nextAvailable {
            get {
                // With 5 pets, next is available at indexes 0 to 3 and not at 4.
                return _currentIndex < Model.Pets.Instance.count - 1;
            }
        }

        public bool prevAvailable {
            get {
                return _currentIndex > 0;
            }
        }

        public void next() {
            if (nextAvailable) {
                _currentIndex++;
            }
        }

        public void prev() {
            if (prevAvailable) {
                _currentIndex--;
            }
        }
        
        public void home() {
            string scene = "PCC";
            // Users without pets go to FirstPlay instead of PCC.
            if (!Model.User.Instance.hasPets()) {
                scene = "FirstPlay";
            }
            SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
            sceneLoader.LoadScene(scene);
        }

        public void select() {
            SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
            // An unowned pet is only stored as tempSelected for the naming scene. An owned one
            // becomes the user's selected pet.
            if (!Model.User.Instance.hasPet(current)) {
                Model.User.Instance.tempSelected = _currentIndex;

                sceneLoader.LoadScene("PetName");
            } else {
                Model.User.Instance.selected = _currentIndex;

                sceneLoader.LoadScene("PCC");
            }
        }

        public void playButtonSound() {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
