/*
 * Fills three name spinners from a bundled JSON resource on Start and gathers their current picks
 * into a list of name segments. The resource must parse to an array of exactly three arrays, with
 * the i-th array feeding spinner i; otherwise loading throws.
 */
using UnityEngine;
using SimpleJSON;

using Utils;

namespace UI.Join {
	/*
	 *  This code is a little gross because we had 
	 *  to make the 'Spinner.cs' generic for the 
	 *  'ChoosePetName()' scene. The '_parseSegments(...)'
	 *  function and the _loadDefaults function make some 
	 *  assumptions about how the panel works.
	 */
	public class AvatarNameSpinners : MonoBehaviour {
		private const string DEFAULT_NAME_SEGMENTS_RESOURCE = "avatarNames";

		public GameObject spinner0;
		public GameObject spinner1;
		public GameObject spinner2;
		
		public GameObject UI;
		
		private Spinner[] _spinners;

		private void Start() {
			_loadDefaults();
		}

		/// <summary>
		/// Does nothing until loading has built _spinners.
		/// </summary>
		public void shuffle() {
			if (_spinners != null) {
				foreach (Spinner spinner in _spinners) {
					spinner.shuffle();
				}	
			}
		}

		/// <summary>
		/// Returns one selected string per spinner in spinner order, giving three entries after a
		/// successful load.
		/// </summary>
		public System.Collections.Generic.List<string> segments () { 
			System.Collections.Generic.List<string> selections = new System.Collections.Generic.List<string>();
			foreach (Spinner spinner in _spinners) {
				selections.Add(spinner.selected());
			}
			return selections;
		}

		private bool _parseSegments(JSONArray segments) {
			if (segments.Count != 3) {
				return false;
			}
			_spinners = new[] { spinner0.GetComponent("Spinner") as Spinner, spinner1.GetComponent("Spinner") as Spinner, spinner2.GetComponent("Spinner") as Spinner};
			for (int i = 0; i < _spinners.Length; i++) {
				_spinners[i].setNames(segments[i].AsArray);
			}
			
			return true;
		}
		
		private void _loadDefaults() {
			TextAsset nameData = Resources.Load<TextAsset>(DEFAULT_NAME_SEGMENTS_RESOURCE);
			// A missing resource and an unparseable or wrong-sized array both stop Start with
			// MissingReferenceException, naming the resource file.
			if (nameData == null) {
				throw new MissingReferenceException ("Default name data not found. (" + DEFAULT_NAME_SEGMENTS_RESOURCE + ".json)");
			}
			
			JSONArray segments = JSON.Parse (nameData.text).AsArray;			
			if (!_parseSegments (segments)) {
				throw new MissingReferenceException ("Could not parse name data. (" + DEFAULT_NAME_SEGMENTS_RESOURCE + ".json)");
			}
		}
	}
}
