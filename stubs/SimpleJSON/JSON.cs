// Stand-in for the SimpleJSON library's JSON entry point and its text parser.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON {
	public static class JSON {
		public static JSONNode Parse(string text) {
			return JSONParser.parse(text);
		}
	}

	/// <summary>
	/// Strict JSON (RFC 8259) reader. Empty or blank text gives JSONNull; malformed text throws
	/// FormatException naming the position. A repeated key keeps the last value.
	/// </summary>
	internal class JSONParser {
		private readonly string _text;
		private int _pos;

		private JSONParser(string text) {
			_text = text;
		}

		internal static JSONNode parse(string text) {
			if (string.IsNullOrWhiteSpace(text)) return JSONNull.Instance;
			var parser = new JSONParser(text);
			if (text[0] == '\uFEFF') parser._pos = 1;
			JSONNode node = parser.readValue();
			parser.skipSpace();
			if (parser._pos < text.Length) throw parser.error("unexpected text after the value");
			return node;
		}

		private FormatException error(string message) {
			return new FormatException("Bad JSON at position " + _pos + ": " + message);
		}

		private void skipSpace() {
			while (_pos < _text.Length) {
				char c = _text[_pos];
				if (c != ' ' && c != '\t' && c != '\n' && c != '\r') return;
				_pos++;
			}
		}

		private JSONNode readValue() {
			skipSpace();
			if (_pos >= _text.Length) throw error("value expected, text ended");
			char c = _text[_pos];
			switch (c) {
			case '{': return readObject();
			case '[': return readArray();
			case '"': return new JSONData(readString(), JSONData.Kind.String);
			case 't': readWord("true"); return new JSONData("true", JSONData.Kind.Bool);
			case 'f': readWord("false"); return new JSONData("false", JSONData.Kind.Bool);
			case 'n': readWord("null"); return JSONNull.Instance;
			default:
				if (c == '-' || (c >= '0' && c <= '9')) return new JSONData(readNumber(), JSONData.Kind.Number);
				// Any character that cannot start a JSON value throws in this stub. SimpleJSON's
				// own parser is lenient: it keeps bare words, such as unquoted keys or values, as
				// strings.
				throw error("unexpected character '" + c + "'");
			}
		}

		private void readWord(string word) {
			if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0) throw error("expected " + word);
			_pos += word.Length;
		}

		private JSONClass readObject() {
			var obj = new JSONClass();
			_pos++;
			skipSpace();
			if (peek() == '}') {
				_pos++;
				return obj;
			}
			while (true) {
				skipSpace();
				if (peek() != '"') throw error("object key expected");
				string key = readString();
				skipSpace();
				expect(':');
				obj.Add(key, readValue());
				skipSpace();
				if (peek() == ',') {
					_pos++;
				} else {
					expect('}');
					return obj;
				}
			}
		}

		private JSONArray readArray() {
			var array = new JSONArray();
			_pos++;
			skipSpace();
			if (peek() == ']') {
				_pos++;
				return array;
			}
			while (true) {
				array.Add(readValue());
				skipSpace();
				if (peek() == ',') {
					_pos++;
				} else {
					expect(']');
					return array;
				}
			}
		}

		private char peek() {
			return _pos < _text.Length ? _text[_pos] : '\0';
		}

		private void expect(char c) {
			if (peek() != c) throw error("'" + c + "' expected");
			_pos++;
		}

		private string readString() {
			_pos++;
			var builder = new StringBuilder();
			while (true) {
				if (_pos >= _text.Length) throw error("string not closed");
				char c = _text[_pos++];
				if (c == '"') return builder.ToString();
				if (c < ' ') throw error("control character in string");
				if (c != '\\') {
					builder.Append(c);
					continue;
				}
				if (_pos >= _text.Length) throw error("string not closed");
				char e = _text[_pos++];
				switch (e) {
				case '"': builder.Append('"'); break;
				case '\\': builder.Append('\\'); break;
				case '/': builder.Append('/'); break;
				case 'b': builder.Append('\b'); break;
				case 'f': builder.Append('\f'); break;
				case 'n': builder.Append('\n'); break;
				case 'r': builder.Append('\r'); break;
				case 't': builder.Append('\t'); break;
				case 'u':
					int code;
					if (_pos + 4 > _text.Length || !int.TryParse(_text.AsSpan(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) {
						throw error("four hex digits expected after \\u");
					}
					builder.Append((char)code);
					_pos += 4;
					break;
				default:
					_pos--;
					throw error("unknown escape \\" + e);
				}
			}
		}

		private string readNumber() {
			int start = _pos;
			if (peek() == '-') _pos++;
			if (peek() == '0') {
				_pos++;
			} else if (!readDigits()) {
				throw error("digit expected");
			}
			if (peek() == '.') {
				_pos++;
				if (!readDigits()) throw error("digit expected after '.'");
			}
			if (peek() == 'e' || peek() == 'E') {
				_pos++;
				if (peek() == '+' || peek() == '-') _pos++;
				if (!readDigits()) throw error("digit expected in exponent");
			}
			return _text.Substring(start, _pos - start);
		}

		private bool readDigits() {
			int start = _pos;
			while (peek() >= '0' && peek() <= '9') _pos++;
			return _pos > start;
		}
	}
}
