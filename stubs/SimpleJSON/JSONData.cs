// Stand-in for the SimpleJSON library's JSONData: a string, number or bool value.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON {
	public class JSONData : JSONNode {
		internal enum Kind { String, Number, Bool }

		private readonly string _value;
		private readonly Kind _kind;

		public JSONData(string value) {
			if (value == null) throw new ArgumentNullException(nameof(value), "Use JSONNull for a JSON null");
			_value = value;
			_kind = Kind.String;
		}

		public JSONData(int value) {
			_value = value.ToString(CultureInfo.InvariantCulture);
			_kind = Kind.Number;
		}

		/// <summary>
		/// Written in the shortest form that reads back the same float (0.1f gives "0.1").
		/// NaN and infinities have no JSON form and are refused.
		/// </summary>
		public JSONData(float value) {
			// NaN and infinities throw in this stub. SimpleJSON's float constructor stores the
			// value's text without any check.
			if (!float.IsFinite(value)) throw new ArgumentOutOfRangeException(nameof(value), value, "JSON has no form for NaN or infinity");
			_value = value.ToString("R", CultureInfo.InvariantCulture);
			_kind = Kind.Number;
		}

		public JSONData(bool value) {
			_value = value ? "true" : "false";
			_kind = Kind.Bool;
		}

		internal JSONData(string text, Kind kind) {
			_value = text;
			_kind = kind;
		}

		public override string Value {
			get { return _value; }
		}

		protected override string kindName {
			get { return _kind == Kind.String ? "string" : _kind == Kind.Number ? "number" : "bool"; }
		}

		internal override void write(StringBuilder builder) {
			if (_kind == Kind.String) {
				writeString(builder, _value);
			} else {
				builder.Append(_value);
			}
		}

		internal static void writeString(StringBuilder builder, string text) {
			builder.Append('"');
			foreach (char c in text) {
				switch (c) {
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				default:
					if (c < ' ') {
						builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					} else {
						builder.Append(c);
					}
					break;
				}
			}
			builder.Append('"');
		}
	}
}
