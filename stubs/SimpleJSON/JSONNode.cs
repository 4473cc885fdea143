// Stand-in for the SimpleJSON library's JSONNode: the base of every parsed or built JSON value.
using System;
using System.Globalization;

namespace SimpleJSON {
	/// <summary>
	/// Reading never throws: a missing key, a wrong index or a key looked up on a non-object gives
	/// JSONNull, which compares equal to null and reads as null / 0 / false / empty.
	/// Writing through an indexer works only on a JSONClass (keys or positions) or a JSONArray
	/// (positions); anything else throws InvalidOperationException.
	/// </summary>
	public abstract class JSONNode {
		public virtual JSONNode this[string key] {
			get { return JSONNull.Instance; }
			set { throw new InvalidOperationException("Cannot set key \"" + key + "\" on a JSON " + kindName); }
		}

		public virtual JSONNode this[int index] {
			get { return JSONNull.Instance; }
			set { throw new InvalidOperationException("Cannot set index " + index + " on a JSON " + kindName); }
		}

		public virtual int Count {
			get { return 0; }
		}

		/// <summary>
		/// The plain text of a string, number or bool ("abc", "12", "true"); null for JSON null;
		/// the JSON text for an object or array.
		/// </summary>
		public virtual string Value {
			get { return ToString(); }
		}

		public int AsInt {
			get {
				string text = Value;
				if (text == null) return 0;
				int i;
				if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				double d;
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
				return 0;
			}
		}

		public float AsFloat {
			get {
				string text = Value;
				float f;
				if (text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
				return 0f;
			}
		}

		/// <summary>
		/// true/false (any case); a number counts as true unless it is zero; anything else is false.
		/// </summary>
		public bool AsBool {
			get {
				string text = Value;
				if (text == null) return false;
				bool b;
				if (bool.TryParse(text, out b)) return b;
				double d;
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
				return false;
			}
		}

		/// <summary>
		/// This node when it is an array; otherwise a new, detached empty array, so enumerating a
		/// missing value is safe.
		/// </summary>
		public JSONArray AsArray {
			get { return this as JSONArray ?? new JSONArray(); }
		}

		/// <summary>
		/// This node when it is an object; otherwise a new, detached empty object.
		/// </summary>
		public JSONClass AsObject {
			get { return this as JSONClass ?? new JSONClass(); }
		}

		protected abstract string kindName { get; }

		internal abstract void write(System.Text.StringBuilder builder);

		/// <summary>
		/// Compact JSON text: strings quoted and escaped, numbers and bools bare.
		/// </summary>
		public override string ToString() {
			var builder = new System.Text.StringBuilder();
			write(builder);
			return builder.ToString();
		}

		public static JSONNode Parse(string text) {
			return JSONParser.parse(text);
		}

		public static implicit operator JSONNode(string value) {
			if (value == null) return JSONNull.Instance;
			return new JSONData(value);
		}

		public static implicit operator string(JSONNode node) {
			if (node == null) return null;
			return node.Value;
		}

		/// <summary>
		/// A C# null and JSONNull are equal to each other; any other pair compares by reference.
		/// </summary>
		public static bool operator ==(JSONNode a, object b) {
			bool aNull = ReferenceEquals(a, null) || a is JSONNull;
			bool bNull = ReferenceEquals(b, null) || b is JSONNull;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return this == obj;
		}

		public override int GetHashCode() {
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
	}
}
