using System.IO;
using UnityEngine;

namespace TorvoLor.Core {
	public static class FileUtility {
		/// <summary>
		/// The web player has no file system.
		/// </summary>
		public static bool canLoadAndSaveFiles {
			get { return !Application.isWebPlayer; }
		}

		public static bool FileExists(string path) {
			return File.Exists(path);
		}

		public static string ReadTextFile(string path) {
			return File.ReadAllText(path);
		}

		public static void WriteTextFile(string path, string text) {
			File.WriteAllText(path, text);
		}

		/// <summary>
		/// A missing file is no error.
		/// </summary>
		public static void DeleteFile(string path) {
			if (File.Exists(path)) {
				File.Delete(path);
			}
		}
	}
}
