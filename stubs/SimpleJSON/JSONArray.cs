// Stand-in for the SimpleJSON library's JSONArray: an ordered list of JSON values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON {
	public class JSONArray : JSONNode, IEnumerable<JSONNode> {
		private readonly List<JSONNode> _items = new List<JSONNode>();

		/// <summary>
		/// Reading outside the array gives JSONNull. Writing replaces an element, or appends when
		/// the index equals Count; any other index throws.
		/// </summary>
		public override JSONNode this[int index] {
			get {
				if (index < 0 || index >= _items.Count) return JSONNull.Instance;
				return _items[index];
			}
			set {
				if (index == _items.Count) {
					Add(value);
				} else if (index >= 0 && index < _items.Count) {
					_items[index] = value ?? JSONNull.Instance;
				} else {
					throw new ArgumentOutOfRangeException(nameof(index), index, "Array has " + _items.Count + " elements");
				}
			}
		}

		public override int Count {
			get { return _items.Count; }
		}

		/// <summary>
		/// A C# null is stored as JSON null.
		/// </summary>
		public void Add(JSONNode item) {
			_items.Add(item ?? JSONNull.Instance);
		}

		protected override string kindName {
			get { return "array"; }
		}

		internal override void write(StringBuilder builder) {
			builder.Append('[');
			for (int i = 0; i < _items.Count; i++) {
				if (i > 0) builder.Append(',');
				_items[i].write(builder);
			}
			builder.Append(']');
		}

		public IEnumerator<JSONNode> GetEnumerator() {
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
