using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace TorvoLor.Core {
	/// <summary>
	/// The game's texts by key, in the current language, from the table Texts.csv (columns key,
	/// then one a language, e.g. key,en,de) that is built into the assembly.
	/// </summary>
	public static class TextManager {
		public static event System.Action languageChanged;

		private static Dictionary<string, Dictionary<string, string>> _texts;
		private static string _language;

		/// <summary>
		/// A language column of the table; the first one until set. Setting another raises
		/// languageChanged.
		/// </summary>
		public static string language {
			get {
				Load();
				return _language;
			}
			set {
				Load();
				if (value == _language) {
					return;
				}

				_language = value;
				if (languageChanged != null) {
					languageChanged();
				}
			}
		}

		/// <summary>
		/// The text of the key in the current language; the key itself when there is none.
		/// </summary>
		public static string Text(string key) {
			Load();

			Dictionary<string, string> texts;
			string text;
			if (_texts.TryGetValue(_language, out texts) && texts.TryGetValue(key, out text) && text.Length > 0) {
				return text;
			}
			return key;
		}

		private static void Load() {
			if (_texts != null) {
				return;
			}

			_texts = new Dictionary<string, Dictionary<string, string>>();

			Assembly assembly = typeof(TextManager).Assembly;
			string resource = null;
			foreach (string name in assembly.GetManifestResourceNames()) {
				if (name.EndsWith(".Texts.csv")) {
					resource = name;
				}
			}

			using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resource))) {
				string[] languages = reader.ReadLine().Split(',');
				for (int i = 1; i < languages.Length; i++) {
					_texts[languages[i]] = new Dictionary<string, string>();
				}
				if (_language == null) {
					_language = languages[1];
				}

				for (string line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
					string[] row = line.Split(',');
					for (int i = 1; i < row.Length && i < languages.Length; i++) {
						_texts[languages[i]][row[0]] = row[i];
					}
				}
			}
		}
	}
}
