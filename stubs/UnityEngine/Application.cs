// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	public enum RuntimePlatform {
		LinuxPlayer,
		Android,
		IPhonePlayer,
		WebGLPlayer
	}

	public enum LogType {
		Error,
		Warning,
		Log,
		Exception
	}

	public enum CursorLockMode {
		None,
		Confined
	}

	/// <summary>The running application: levels, platform, folders, screenshots and the log event.</summary>
	public static class Application {
		static string _persistentDataPath;

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Which platform the game believes it runs on.</summary>
		public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;

		public static bool isMobilePlatform {
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		public static bool isWebPlayer {
			get { return platform == RuntimePlatform.WebGLPlayer; }
		}

		/// <summary>The game's data folder: a folder in the temp dir, so "dataPath/../file" can be written.</summary>
		public static string dataPath {
			get {
				string path = Path.Combine(Path.GetTempPath(), "adventure-data", "Data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Where saves and PlayerPrefs live; the host may set it (it survives Engine.Reset).</summary>
		public static string persistentDataPath {
			get {
				string path = _persistentDataPath ?? Path.Combine(Path.GetTempPath(), "adventure-persistent");
				Directory.CreateDirectory(path);
				return path;
			}
			set {
				_persistentDataPath = value;
				PlayerPrefs.Forget();
			}
		}

		/// <summary>Raised for every log message; subscriptions survive Engine.Reset.</summary>
		public static event Action<string, string, LogType> logMessageReceived;

		/// <summary>Queues the level; it loads at the end of the current frame.</summary>
		public static void LoadLevel(string name) {
			Engine.QueueLevel(name);
		}

		/// <summary>Writes a blank (white) PNG of the screen's size: there is no renderer here.</summary>
		public static void CaptureScreenshot(string filename) {
			int width = Screen.width;
			int height = Screen.height;
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			WriteChunk(png, "IHDR", header);
			var packed = new MemoryStream();
			using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal, true)) {
				var row = new byte[1 + width * 3];
				Array.Fill(row, (byte)255, 1, width * 3);
				for (int y = 0; y < height; y++) {
					zlib.Write(row);
				}
			}
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			File.WriteAllBytes(filename, png.ToArray());
		}

		static void WriteChunk(Stream stream, string type, byte[] data) {
			var length = new byte[4];
			WriteBigEndian(length, 0, data.Length);
			stream.Write(length);
			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
			data.CopyTo(typeAndData, 4);
			stream.Write(typeAndData);
			var crc = new byte[4];
			WriteBigEndian(crc, 0, (int)Crc32(typeAndData));
			stream.Write(crc);
		}

		static void WriteBigEndian(byte[] buffer, int offset, int value) {
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static uint Crc32(byte[] data) {
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data) {
				crc ^= b;
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc ^ 0xFFFFFFFF;
		}

		internal static void Log(string message, string stackTrace, LogType type) {
			Action<string, string, LogType> handler = logMessageReceived;
			if (handler != null) {
				handler(message, stackTrace, type);
				return;
			}
			string prefix = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : type == LogType.Exception ? "Exception" : "Error";
			Console.Out.WriteLine(prefix + ": " + message + (type == LogType.Exception ? "\n" + stackTrace : ""));
		}

		internal static void Reset() {
			loadedLevelName = "";
		}
	}

	/// <summary>Frame time; the engine advances it in Engine.Frame.</summary>
	public static class Time {
		internal static double timeValue;

		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset() {
			timeValue = 0;
			deltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	/// <summary>The screen size in pixels.</summary>
	public static class Screen {
		public static int width { get; } = 1024;
		public static int height { get; } = 768;
	}

	public static class Cursor {
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	/// <summary>Logging: raises Application.logMessageReceived, or writes to the console when nobody listens.</summary>
	public static class Debug {
		public static void Log(object message) {
			Application.Log(Text(message), "", LogType.Log);
		}

		public static void LogWarning(object message) {
			Application.Log(Text(message), "", LogType.Warning);
		}

		public static void LogWarning(object message, Object context) {
			LogWarning(message);
		}

		public static void LogError(object message) {
			Application.Log(Text(message), "", LogType.Error);
		}

		/// <summary>An exception thrown by a script's message or coroutine: logged, and the engine goes on.</summary>
		internal static void LogException(Exception e) {
			Engine.exceptionCount++;
			Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		}

		static string Text(object message) {
			return message == null ? "Null" : message.ToString();
		}
	}

	/// <summary>Small string settings, kept in a file in persistentDataPath (written on each change).</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> _values;

		static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
		}

		static Dictionary<string, string> Values {
			get {
				if (_values == null) {
					_values = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) {
								_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
							}
						}
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key) {
			return Values.ContainsKey(key);
		}

		public static string GetString(string key) {
			return Values.TryGetValue(key, out string value) ? value : "";
		}

		public static void SetString(string key, string value) {
			Values[key] = value;
			Save();
		}

		public static void DeleteKey(string key) {
			if (Values.Remove(key)) {
				Save();
			}
		}

		public static void Save() {
			var lines = new List<string>();
			foreach (var pair in Values) {
				lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
			}
			File.WriteAllLines(FilePath, lines);
		}

		/// <summary>Drops the in-memory copy; the next use reads the file again.</summary>
		internal static void Forget() {
			_values = null;
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			var result = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					i++;
					result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				} else {
					result.Append(s[i]);
				}
			}
			return result.ToString();
		}
	}

	/// <summary>Assets the host registered with Add; LoadAll returns those of a type (the path is not used here).</summary>
	public static class Resources {
		static readonly List<Object> _assets = new List<Object>();

		public static void Add(Object asset) {
			_assets.Add(asset);
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			var result = new List<T>();
			foreach (Object asset in _assets) {
				if (asset is T t) {
					result.Add(t);
				} else if (asset is GameObject go && go.GetComponent<T>() is T component) {
					result.Add(component);
				}
			}
			return result.ToArray();
		}

		internal static void Clear() {
			_assets.Clear();
		}
	}
}
