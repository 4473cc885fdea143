/*
 * Shows the pet that PetSelector points at: name, description, action button and tick. It also
 * reloads the pet figure. Update spots a new pet by comparing the displayed name with the pet's
 * baseName, so it rebuilds only once per change. loadPet hides the view for a frame, swaps the
 * sprites, eye sheet and, for logged-out users, the default outfit, then shows it again and raises
 * changed.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using Utils;
using Model;

namespace UI.PetSelect {
    public class WhichPet : MonoBehaviour {
        private const string HAS_NOT_REGISTERED_TEXT = "You need to create a Tordaria's Planet account on www.petgame.example to play with {0}";
        private const string HAS_NOT_PET_TEXT = "To play with this pet, log in to www.petgame.example on your computer and add {0} to your pets";
        private const string PREMIUM_PET_TEXT = "To play with {0}, you need to have a premium Tordaria's Planet account on your computer";
        private const string CHOOSE_PET_BUTTON_TEXT = "I CHOOSE YOU!";
        private const string LETS_GO_BUTTON_TEXT = "LET'S GO!";
        private const string REGISTER_BUTTON_TEXT = "REGISTER NOW!";

        public GameObject uI;
        public GameObject petFront;
        public GameObject nameText;
        public GameObject description;
        public GameObject button;
        public GameObject tick;
        
        private Outfit _outfit;

        private bool _changed;

        private PetSelector _selector;
        private PetExpression _eyes;
        private Text _name;
        private Text _description;
        private Text _button;

        private bool _outfits;

        /// <summary>
        /// This returns the displayed text, which matches the current pet's baseName once Update
        /// has run.
        /// </summary>
        public string petBaseName {
            get {
                return _name.text;
            }
        }

        public Outfit outfit {
            get {
                return _outfit;
            }
        }

        /// <summary>
        /// Reading clears the flag, so each finished loadPet reports true to only one reader.
        /// </summary>
        public bool changed {
            get {
                if (_changed) {
                    _changed = false;
                    return true;
                }

                return false;
            }
        }


        private void Start() {
            _selector = uI.GetComponent("PetSelector") as PetSelector;
            _eyes = gameObject.GetComponent("PetExpression") as PetExpression;
            _name = nameText.GetComponent<Text>();
            _description = description.GetComponent<Text>();
            _button = button.GetComponentInChildren<Text>();

            // Only logged-out users get a default outfit picked in loadPet.
            if (!Model.User.Instance.isLoggedIn) {
                _outfits = true;
            }
        }

        private void Update() {
            Pet pet = _selector.current;
            if (pet == null) {
                return;
            }
            if (_name.text != pet.baseName) {
                _name.text = pet.baseName;

                bool buttonActive = false;
                bool tickActive = false;

                // The branches are checked in order. A premium pet for a non-premium user shows
                // only text, with no button or tick.
                if (pet.premium && !Model.User.Instance.isPremium) {
                    _description.text = String.Format(PREMIUM_PET_TEXT, pet.name[2]);
                } else if (_selector.currentIndex != 0 && !Model.User.Instance.isLoggedIn) {
                    if (pet.premium) {
                        _description.text = String.Format(PREMIUM_PET_TEXT, pet.baseName);
                    } else {
                        _description.text = String.Format(HAS_NOT_REGISTERED_TEXT, pet.baseName);
                    }
                    _button.text = REGISTER_BUTTON_TEXT;
                    buttonActive = true;
                } else if (!Model.User.Instance.hasInitialPets() || Model.User.Instance.hasPet(pet)) {
                    _description.text = pet.description;
                    // If this is already the user's pet, the tick and LET'S GO show. Otherwise the
                    // button offers to choose it.
                    if (Model.User.Instance.pet.baseName == _name.text) {
                        _button.text = LETS_GO_BUTTON_TEXT;
                        tickActive = true;
                    } else {
                        _button.text = CHOOSE_PET_BUTTON_TEXT;
                    }
                    buttonActive = true;
                } else {
                    // In the last branch both flags stay false, so button and tick are hidden.
                    _description.text = String.Format(HAS_NOT_PET_TEXT, pet.name[2]);
                }

                button.SetActive(buttonActive);
                tick.SetActive(tickActive);

                StartCoroutine(loadPet(pet));
            }
        }

        private IEnumerator loadPet(Pet pet) {
            PetView petView = GetComponent<PetView>();
            // The figure is hidden so the sprite swap below is not seen half-done.
            petView.viewAlpha = 0;
            
            yield return null;

            PetSpriteLoader loader = petFront.GetComponent("PetSpriteLoader") as PetSpriteLoader;
            loader.pet = pet;

            _eyes.sheet = pet.spriteSheet;

            // For logged-in users _outfit keeps its old value.
            if (_outfits) {
                _outfit = Model.Pets.Instance.defaultOutfitForPet(pet.baseName);
            }
            
            yield return null;

            petView.viewAlpha = 1;
            // changed is raised only after the view is visible again, so readers see the finished
            // pet.
            _changed = true;
        }

    }
}
