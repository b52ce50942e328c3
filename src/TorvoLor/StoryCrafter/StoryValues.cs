/*
 * Holds story variables in two dictionaries, strings and ints, plus a list of visited
 * sequence/node keys, and converts them to and from a JSONObject with sections "strings", "ints"
 * and "spoken". FromJSON resets first, so loading replaces the current values rather than merging,
 * and it expects the layout GetJSON writes.
 */
using UnityEngine;
using System.Collections.Generic;
using TorvoLor.StoryCrafter;
using Boomlagoon.JSON;

namespace TorvoLor.StoryCrafter
{
	public class StoryValues
	{
		//Add delegate for values
		public event System.Action valuesChanged;

		private void OnValuesChanged()
		{
			if (valuesChanged != null) {
				valuesChanged();
			}
		}

		public Dictionary<string, string> stringValues = new Dictionary<string, string>();
		public Dictionary<string, int> intValues = new Dictionary<string, int>();

		/// <summary>
		/// Each entry is the sequence name and the node id, so "Intro" and 4 give "Intro_4".
		/// </summary>
		public List<string> spokenDialogue = new List<string>();

		public bool HasSpokenDialogue(string dialogueName, int node)
		{
			// Matching is exact string equality on the joined key, so the sequence name must match
			// in case as well.
			return spokenDialogue.Contains(dialogueName + "_" + node);
		}

		public void MarkSpokenDialogue(string dialogueName, int node)
		{
			if (!HasSpokenDialogue(dialogueName, node)) {
				spokenDialogue.Add(dialogueName + "_" + node);
			}
		}

		public JSONObject GetJSON()
		{
			JSONObject returnValue = new JSONObject();
			//Strings
			JSONObject stringObject = new JSONObject();
			foreach (KeyValuePair<string, string> value in stringValues) {
				stringObject.Add(value.Key, value.Value);
			}
			returnValue.Add("strings", stringObject);

			//Ints
			JSONObject intObjects = new JSONObject();
			foreach (KeyValuePair<string, int> value in intValues) {
				intObjects.Add(value.Key, value.Value);
			}
			returnValue.Add("ints", intObjects);

			//Spoken dialog
			JSONArray spokenDialog = new JSONArray();
			for (int i = 0; i < spokenDialogue.Count; i++) {
				spokenDialog.Add(spokenDialogue[i]);
			}
			returnValue.Add("spoken", spokenDialog);

			return returnValue;
		}

		public void FromJSON(JSONObject values)
		{
			Reset();

			JSONObject stringObject = values.GetObject("strings");
			foreach (KeyValuePair<string, JSONValue> pair in stringObject) {
				stringValues[pair.Key] = pair.Value.Str;
			}
			JSONObject intObjects = values.GetObject("ints");
			foreach (KeyValuePair<string, JSONValue> pair in intObjects) {
                // Any fractional part of the JSON number is dropped toward zero, so 2.9 loads as
                // 2.
                intValues[pair.Key] = (int)pair.Value.Number;
			}

            JSONArray spokenDialog = values.GetArray("spoken");
            for (int i = 0; i < spokenDialog.Length; i++) {
                // Entries are added as stored, without MarkSpokenDialogue's duplicate check.
                spokenDialogue.Add(spokenDialog[i].Str);
			}
		}

		public void Reset()
		{
			stringValues.Clear();
			intValues.Clear();
			spokenDialogue.Clear();
		}
	}
}
