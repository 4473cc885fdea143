using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
	/// <summary>
	/// One name segment to pick: a list of names, one of them shown as selected.
	/// </summary>
	public class Spinner : MonoBehaviour {
		private List<string> _names = new List<string>();
		private int _selected;

		public void setNames(JSONArray names) {
			_names.Clear();
			foreach (JSONNode name in names) {
				_names.Add((string)name);
			}
			shuffle();
		}

		public void shuffle() {
			_selected = Random.Range(0, _names.Count);
			GetComponentInChildren<Text>().text = selected();
		}

		public string selected() {
			return _names[_selected];
		}
	}
}
