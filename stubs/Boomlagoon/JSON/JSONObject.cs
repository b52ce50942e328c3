// Replacement for the Boomlagoon JSON library (no registry serves it): a JSON object with its parser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Keys keep the order they were added in. ToString writes JSON text that Parse reads back.
	/// </summary>
	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		private readonly Dictionary<string, JSONValue> _values = new Dictionary<string, JSONValue>();

		/// <summary>
		/// Strings, numbers, objects and arrays convert to JSONValue. A key added twice keeps
		/// the last value.
		/// </summary>
		public void Add(string key, JSONValue value)
		{
			_values[key] = value ?? new JSONValue((string)null);
		}

		/// <summary>
		/// What the key holds; null when the key is missing.
		/// </summary>
		private object Data(string key)
		{
			JSONValue value;
			return _values.TryGetValue(key, out value) ? value.data : null;
		}

		/// <summary>
		/// The getters below give null (NaN) when the key is missing or holds another type.
		/// </summary>
		public JSONObject GetObject(string key)
		{
			return Data(key) as JSONObject;
		}

		public JSONArray GetArray(string key)
		{
			return Data(key) as JSONArray;
		}

		public string GetString(string key)
		{
			return Data(key) as string;
		}

		public double GetNumber(string key)
		{
			object data = Data(key);
			return data is double number ? number : double.NaN;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return _values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return "{" + string.Join(",", _values.Select(pair => JSONValue.Quote(pair.Key) + ":" + pair.Value)) + "}";
		}

		/// <summary>
		/// Reads a JSON object from text; null when the text is not one.
		/// </summary>
		public static JSONObject Parse(string text)
		{
			if (text == null) {
				return null;
			}
			int position = 0;
			try {
				JSONValue value = ReadValue(text, ref position);
				SkipSpace(text, ref position);
				return position == text.Length ? value.data as JSONObject : null;
			}
			catch (FormatException) {
				return null;
			}
		}

		private static void SkipSpace(string text, ref int position)
		{
			while (position < text.Length && char.IsWhiteSpace(text[position])) {
				position++;
			}
		}

		private static char Next(string text, ref int position)
		{
			if (position >= text.Length) {
				throw new FormatException("Unexpected end of JSON text");
			}
			return text[position++];
		}

		private static void Expect(string text, ref int position, char expected)
		{
			SkipSpace(text, ref position);
			if (Next(text, ref position) != expected) {
				throw new FormatException("Expected '" + expected + "' at " + (position - 1));
			}
		}

		private static bool TryRead(string text, ref int position, char wanted)
		{
			SkipSpace(text, ref position);
			if (position < text.Length && text[position] == wanted) {
				position++;
				return true;
			}
			return false;
		}

		private static void ReadWord(string text, ref int position, string word)
		{
			if (string.CompareOrdinal(text, position, word, 0, word.Length) != 0) {
				throw new FormatException("Unknown JSON value at " + position);
			}
			position += word.Length;
		}

		private static JSONValue ReadValue(string text, ref int position)
		{
			SkipSpace(text, ref position);
			char c = position < text.Length ? text[position] : '\0';
			switch (c) {
				case '{': return new JSONValue(ReadObject(text, ref position));
				case '[': return new JSONValue(ReadArray(text, ref position));
				case '"': return new JSONValue(ReadString(text, ref position));
				case 't': ReadWord(text, ref position, "true"); return new JSONValue(true);
				case 'f': ReadWord(text, ref position, "false"); return new JSONValue(false);
				case 'n': ReadWord(text, ref position, "null"); return new JSONValue((string)null);
				default: return new JSONValue(ReadNumber(text, ref position));
			}
		}

		private static JSONObject ReadObject(string text, ref int position)
		{
			JSONObject result = new JSONObject();
			Expect(text, ref position, '{');
			if (TryRead(text, ref position, '}')) {
				return result;
			}
			do {
				SkipSpace(text, ref position);
				string key = ReadString(text, ref position);
				Expect(text, ref position, ':');
				result.Add(key, ReadValue(text, ref position));
			} while (TryRead(text, ref position, ','));
			Expect(text, ref position, '}');
			return result;
		}

		private static JSONArray ReadArray(string text, ref int position)
		{
			JSONArray result = new JSONArray();
			Expect(text, ref position, '[');
			if (TryRead(text, ref position, ']')) {
				return result;
			}
			do {
				result.Add(ReadValue(text, ref position));
			} while (TryRead(text, ref position, ','));
			Expect(text, ref position, ']');
			return result;
		}

		private static string ReadString(string text, ref int position)
		{
			Expect(text, ref position, '"');
			StringBuilder builder = new StringBuilder();
			while (true) {
				char c = Next(text, ref position);
				if (c == '"') {
					return builder.ToString();
				}
				if (c != '\\') {
					builder.Append(c);
					continue;
				}
				c = Next(text, ref position);
				switch (c) {
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'u':
						int code;
						if (position + 4 > text.Length || !int.TryParse(text.Substring(position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) {
							throw new FormatException("Bad \\u escape at " + position);
						}
						builder.Append((char)code);
						position += 4;
						break;
					case '"': case '\\': case '/': builder.Append(c); break;
					default: throw new FormatException("Bad escape at " + (position - 1));
				}
			}
		}

		private static double ReadNumber(string text, ref int position)
		{
			int start = position;
			while (position < text.Length && "+-0123456789.eE".IndexOf(text[position]) >= 0) {
				position++;
			}
			double number;
			if (!double.TryParse(text.Substring(start, position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
				throw new FormatException("Bad JSON number at " + start);
			}
			return number;
		}
	}
}
