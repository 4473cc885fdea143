// Stand-in for the SimpleJSON library's JSONClass: a JSON object whose keys keep their insertion order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON {
	/// <summary>
	/// Enumerating gives the values in key order. Supports collection initializers:
	/// new JSONClass { { "k", node } }.
	/// </summary>
	public class JSONClass : JSONNode, IEnumerable<JSONNode> {
		private readonly List<string> _keys = new List<string>();
		private readonly Dictionary<string, JSONNode> _values = new Dictionary<string, JSONNode>();

		/// <summary>
		/// A missing key reads as JSONNull. Setting a key adds it, or replaces its value in place.
		/// </summary>
		public override JSONNode this[string key] {
			get {
				JSONNode value;
				if (key != null && _values.TryGetValue(key, out value)) return value;
				return JSONNull.Instance;
			}
			set { Add(key, value); }
		}

		/// <summary>
		/// The value at a position in key order; reading outside gives JSONNull, writing outside throws.
		/// </summary>
		public override JSONNode this[int index] {
			get {
				if (index < 0 || index >= _keys.Count) return JSONNull.Instance;
				return _values[_keys[index]];
			}
			set {
				if (index < 0 || index >= _keys.Count) throw new ArgumentOutOfRangeException(nameof(index), index, "Object has " + _keys.Count + " keys");
				_values[_keys[index]] = value ?? JSONNull.Instance;
			}
		}

		public override int Count {
			get { return _keys.Count; }
		}

		/// <summary>
		/// Adds the key, or replaces the value of an existing key (keeping its position).
		/// A C# null is stored as JSON null.
		/// </summary>
		public void Add(string key, JSONNode value) {
			if (key == null) throw new ArgumentNullException(nameof(key));
			if (!_values.ContainsKey(key)) _keys.Add(key);
			_values[key] = value ?? JSONNull.Instance;
		}

		protected override string kindName {
			get { return "object"; }
		}

		internal override void write(StringBuilder builder) {
			builder.Append('{');
			for (int i = 0; i < _keys.Count; i++) {
				if (i > 0) builder.Append(',');
				JSONData.writeString(builder, _keys[i]);
				builder.Append(':');
				_values[_keys[i]].write(builder);
			}
			builder.Append('}');
		}

		public IEnumerator<JSONNode> GetEnumerator() {
			foreach (string key in _keys) {
				yield return _values[key];
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
