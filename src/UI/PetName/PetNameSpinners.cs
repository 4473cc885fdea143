/*
 * Builds a pet name from two spinners plus a fixed part. Start loads the petNames resource, which
 * must be a JSON array of exactly three entries, and gives the first two to the spinners. The
 * fixed part and the button image come from the pet at User.tempSelected. segments returns the
 * spinner picks followed by the fixed name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Model;
using SimpleJSON;

namespace UI.PetName {
    public class PetNameSpinners : MonoBehaviour {

        private const string DEFAULT_NAME_SEGMENTS_RESOURCE = "petNames";

        public GameObject spinner0;
        public GameObject spinner1;
        public GameObject fixedName;
        public GameObject petImage;
        public GameObject UI;

        private Spinner[] _spinners;
        private string _fixedName;

        void Start() {
            _loadDefaults();

            Pet pet = Pets.Instance.get(User.Instance.tempSelected);

            _fixedName = pet.baseName;
            fixedName.GetComponent<Text>().text = _fixedName;

            petImage.GetComponent<Image>().sprite = Utils.Sprites.SpriteLoader.Instance.getSprite(pet.spriteSheet, "front", "button", Utils.Sprites.Layer.NA, null, Utils.Sprites.Side.None);
        }

        public void shuffle() {
            // Before the defaults are parsed, shuffle does nothing.
            if (_spinners != null) {
                foreach (Spinner spinner in _spinners) {
                    spinner.shuffle();
                }
            }
        }

        public List<string> segments() {
            List<string> segments = new List<string>();
            // This expects Start to have filled _spinners.
            foreach (Spinner spinner in _spinners) {
                segments.Add(spinner.selected());
            }
            // The fixed name always comes last, so spinner picks "A" and "B" with base name "C"
            // give ["A", "B", "C"].
            segments.Add(_fixedName);
            return segments;
        }

        private bool _parseSegments(JSONArray segments) {
            // Three entries are required, but only the first two are used, one per spinner.
            if (segments.Count != 3) { 
                return false;
            }

            _spinners = new Spinner[] { 
                spinner0.GetComponent("Spinner") as Spinner, 
                spinner1.GetComponent("Spinner") as Spinner 
            };

            for (int i = 0; i < _spinners.Length; i++) {
                _spinners[i].setNames(segments[i].AsArray);
            }

            return true;
        }

        private void _loadDefaults() {
            TextAsset file = Resources.Load<TextAsset>(DEFAULT_NAME_SEGMENTS_RESOURCE);
            if (file == null) {
                // Loading throws rather than leaving the spinners empty, so a missing or malformed
                // resource stops Start.
                throw new MissingReferenceException("Default name data not found. (petNames.json)");
            }
            JSONArray defaults = JSON.Parse(file.text).AsArray;
            if (!_parseSegments(defaults)) {
                throw new MissingReferenceException("Could not parse name data. (petNames.json)");
            }
        }

    }
}
