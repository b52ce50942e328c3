// Replacement for the Boomlagoon JSON library (no registry serves it): one JSON value of any type.
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// A string, number, boolean, object, array or null. A null string or object reads as Null.
	/// </summary>
	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public bool Boolean { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }

		public JSONValue(string value)
		{
			Type = value == null ? JSONValueType.Null : JSONValueType.String;
			Str = value;
		}

		public JSONValue(double value)
		{
			Type = JSONValueType.Number;
			Number = value;
		}

		public JSONValue(bool value)
		{
			Type = JSONValueType.Boolean;
			Boolean = value;
		}

		public JSONValue(JSONObject value)
		{
			Type = value == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = value;
		}

		public JSONValue(JSONArray value)
		{
			Type = value == null ? JSONValueType.Null : JSONValueType.Array;
			Array = value;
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
			switch (Type) {
				case JSONValueType.String: return Quote(Str);
				case JSONValueType.Number: return Number.ToString("R", CultureInfo.InvariantCulture);
				case JSONValueType.Boolean: return Boolean ? "true" : "false";
				case JSONValueType.Object: return Obj.ToString();
				case JSONValueType.Array: return Array.ToString();
				default: return "null";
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
