// Replacement for the Boomlagoon JSON library (no registry serves it): an ordered list of JSON values.
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
	public class JSONArray
	{
		private readonly List<JSONValue> _values = new List<JSONValue>();

		public int Length { get { return _values.Count; } }

		public JSONValue this[int index] { get { return _values[index]; } }

		/// <summary>
		/// Strings, numbers, objects and arrays convert to JSONValue, so Add("text") works.
		/// </summary>
		public void Add(JSONValue value)
		{
			_values.Add(value ?? new JSONValue((string)null));
		}

		public override string ToString()
		{
			return "[" + string.Join(",", _values) + "]";
		}
	}
}
