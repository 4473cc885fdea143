/*
 * Keeps this Button interactable only while the PetSelector on uI can step back, meaning the index
 * is above 0, rechecked every frame.
 */
using UnityEngine.UI;
using UnityEngine;

namespace UI.PetSelect {
    public class PreviousPet : MonoBehaviour {

        public GameObject uI;

        private PetSelector _selector;

        private void Start() {
            _selector = uI.GetComponent("PetSelector") as PetSelector;
        }

        private void Update() {
            gameObject.GetComponent<Button>().interactable = _selector.prevAvailable;
        }
    }
}
