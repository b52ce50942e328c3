// Replacement for the Boomlagoon JSON library (no registry serves it): one JSON value of any type.
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// A string, number, boolean, object, array or null. A null string or object is a JSON null.
	/// </summary>
	public class JSONValue
	{
		/// <summary>
		/// The string, double, bool, JSONObject or JSONArray held; null for a JSON null.
		/// </summary>
		internal readonly object data;

		public string Str { get { return data as string; } }
		public double Number { get { return data is double number ? number : 0; } }

		public JSONValue(string value)
		{
			data = value;
		}

		public JSONValue(double value)
		{
			data = value;
		}

		public JSONValue(bool value)
		{
			data = value;
		}

		public JSONValue(JSONObject value)
		{
			data = value;
		}

		public JSONValue(JSONArray value)
		{
			data = value;
		}

		public static implicit operator JSONValue(string value) { return new JSONValue(value); }
		public static implicit operator JSONValue(double value) { return new JSONValue(value); }
		public static implicit operator JSONValue(JSONObject value) { return new JSONValue(value); }
		public static implicit operator JSONValue(JSONArray value) { return new JSONValue(value); }

		/// <summary>
		/// The value as JSON text (strings quoted and escaped, numbers in the invariant culture).
		/// </summary>
		public override string ToString()
		{
			switch (data) {
				case string text: return Quote(text);
				case double number: return number.ToString("R", CultureInfo.InvariantCulture);
				case bool boolean: return boolean ? "true" : "false";
				case null: return "null";
				default: return data.ToString();
			}
		}

		internal static string Quote(string text)
		{
			StringBuilder builder = new StringBuilder("\"");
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
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						} else {
							builder.Append(c);
						}
						break;
				}
			}
			return builder.Append('"').ToString();
		}
	}
}
