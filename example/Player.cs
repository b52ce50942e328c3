using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using TorvoLor.Adventure;
using TorvoLor.Core;
using TorvoLor.Framework;

namespace Example {
	/// <summary>
	/// Takes the player's input as typed commands, one a line, runs the frames and reads back what
	/// a player would see from the objects themselves.
	/// </summary>
	public static class Player {
		public const float FrameTime = 1f / 30f;

		static readonly List<string> _log = new List<string>();
		static readonly InputDevice _gamepad = new InputDevice();

		public static void Start() {
			_log.Clear();
			InputManager.DetachDevice(_gamepad);
			Application.logMessageReceived -= OnLog;
			Application.logMessageReceived += OnLog;
			Levels.LoadFirstLevel();
			Engine.Run(0.5f, FrameTime);
		}

		static void OnLog(string message, string stackTrace, LogType type) {
			_log.Add(type + ": " + message + (type == LogType.Exception ? System.Environment.NewLine + stackTrace : ""));
		}

		/// <summary>
		/// Runs one command line; returns false for a line it does not know.
		/// </summary>
		public static bool Run(string line) {
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) {
				return true;
			}
			switch (words[0]) {
				case "click":
					Click(World(words, 1));
					return true;
				case "point":
					Engine.PointAtUI(null);
					Input.mousePosition = Camera.main.WorldToScreenPoint(World(words, 1));
					Engine.Frame(FrameTime);
					return true;
				case "drag":
					Drag(words[1], World(words, 2));
					return true;
				case "ui":
					Engine.ClickUI(FindUI(words[1]));
					Engine.Frame(FrameTime);
					return true;
				case "pointui":
					Engine.PointAtUI(words.Length > 1 ? FindUI(words[1]) : null);
					Engine.Frame(FrameTime);
					return true;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					Engine.Frame(FrameTime);
					return true;
				case "button":
					Input.PressButton(words[1]);
					Engine.Frame(FrameTime);
					return true;
				case "axis":
					Input.SetAxis(words[1], Number(words[2]));
					Engine.Frame(FrameTime);
					return true;
				case "gamepad":
					if (words[1] == "attach") {
						InputManager.AttachDevice(_gamepad);
					} else {
						InputManager.DetachDevice(_gamepad);
					}
					Engine.Frame(FrameTime);
					return true;
				case "pad":
					PressOnGamepad(words[1]);
					return true;
				case "stick":
					_gamepad.LeftStick.SetValue(new Vector2(Number(words[1]), Number(words[2])));
					Engine.Frame(FrameTime);
					return true;
				case "language":
					TextManager.language = words[1];
					Engine.Frame(FrameTime);
					return true;
				case "call":
					Call(words);
					Engine.Frame(FrameTime);
					return true;
				case "wait":
					Engine.Run(Number(words[1]), FrameTime);
					return true;
			}
			return false;
		}

		static void Click(Vector3 position) {
			Engine.PointAtUI(null);
			Input.touchCount = 0;
			Input.mousePosition = Camera.main.WorldToScreenPoint(position);
			Input.SetMouseButton(0, true);
			Engine.Frame(FrameTime);
			Input.SetMouseButton(0, false);
			Engine.Frame(FrameTime);
		}

		/// <summary>
		/// A touch that presses an inventory item, moves onto the scene and lets go there.
		/// </summary>
		static void Drag(string itemName, Vector3 position) {
			Input.touchCount = 1;
			GameObject item = FindUI(itemName);
			Engine.PointAtUI(item);
			Input.SetMouseButton(0, true);
			Engine.Frame(FrameTime);
			Engine.ClickUI(item);
			Engine.PointAtUI(null);
			Input.mousePosition = Camera.main.WorldToScreenPoint(position);
			Engine.Frame(FrameTime);
			Input.SetMouseButton(0, false);
			Engine.Frame(FrameTime);
		}

		/// <summary>
		/// Holds a gamepad control down for a frame, then lets go.
		/// </summary>
		static void PressOnGamepad(string controlName) {
			var control = typeof(InputDevice).GetField(controlName)?.GetValue(_gamepad) as InputControl;
			if (control == null) {
				throw new ArgumentException("no gamepad control " + controlName);
			}
			control.SetPressed(true);
			Engine.Frame(FrameTime);
			control.SetPressed(false);
			Engine.Frame(FrameTime);
		}

		/// <summary>
		/// What the menu buttons would call.
		/// </summary>
		static void Call(string[] words) {
			AdventureGame game = AdventureGame.Instance;
			AdventureUIManager ui = game.uiManager;
			switch (words[1]) {
				case "NewGame": game.NewGame(); break;
				case "Pause": ui.Pause(); break;
				case "Resume": ui.Resume(); break;
				case "LoadMainMenu": ui.LoadMainMenu(); break;
				case "EndGame": game.EndGame(); break;
				case "ToggleInventory": ui.ToggleInventory(); break;
				case "Save": game.saveGameManager.Save(int.Parse(words[2])); break;
				case "Load": game.saveGameManager.Load(int.Parse(words[2])); break;
				case "LoadAutoSave":
					// The menu offers it only while there is one.
					if (!game.saveGameManager.hasAutosave) {
						throw new ArgumentException("no auto save");
					}
					game.saveGameManager.LoadAutoSave();
					break;
				case "QuickSave": game.saveGameManager.QuickSave(); break;
				case "QuickLoad": game.saveGameManager.QuickLoad(); break;
				case "DeleteAllSaveGames": SaveGameManager.DeleteAllSaveGames(); break;
				default: throw new ArgumentException("unknown call " + words[1]);
			}
		}

		/// <summary>
		/// An inventory row by the item it shows, else any UI element by its name.
		/// </summary>
		static GameObject FindUI(string name) {
			foreach (InventoryDisplayItem row in UnityEngine.Object.FindObjectsOfType<InventoryDisplayItem>()) {
				if (row.textMesh.text == name) {
					return row.gameObject;
				}
			}
			GameObject found = GameObject.Find(name);
			if (found == null) {
				throw new ArgumentException("no UI element " + name);
			}
			return found;
		}

		static Vector3 World(string[] words, int index) {
			return new Vector3(Number(words[index]), Number(words[index + 1]), 0);
		}

		static float Number(string word) {
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The player's view: level, game state, player, inventory, enabled UI texts with their font
		/// size (GUIText too) and images, and the engine's log since the last look.
		/// </summary>
		public static string Describe() {
			var lines = new List<string>();
			AdventureGame game = AdventureGame.Instance;
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			string position = player != null ? Format(player.transform.position) : "none";
			lines.Add("level " + Application.loadedLevelName + ", state " + game.state + ", player at " + position + ", input " + game.inputController.inputScheme);
			AdventureInventory inventory = game.inventory;
			string selected = inventory.selectedItem != null ? ", selected " + inventory.selectedItem.displayName : "";
			lines.Add("inventory " + (inventory.isOpen ? "open" : "shut") + ": " + string.Join(", ", inventory.GetItemList().Select(item => item.displayName)) + selected);
			var texts = UnityEngine.Object.FindObjectsOfType<Text>()
				.Where(text => text.enabled && text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text) && text.color.a > 0)
				.Select(text => text.name + " \"" + text.text + "\" " + text.fontSize);
			var guiTexts = UnityEngine.Object.FindObjectsOfType<GUIText>()
				.Where(text => text.enabled && text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
				.Select(text => text.name + " \"" + text.text + "\"");
			lines.Add("texts: " + string.Join("; ", texts.Concat(guiTexts)));
			var images = UnityEngine.Object.FindObjectsOfType<Image>()
				.Where(image => image.enabled && image.gameObject.activeInHierarchy && image.color.a > 0)
				.Select(image => image.sprite != null ? image.name + "=" + image.sprite.name : image.name);
			lines.Add("images: " + string.Join(", ", images));
			foreach (string entry in _log) {
				lines.Add("log " + entry);
			}
			_log.Clear();
			return string.Join(Environment.NewLine, lines);
		}

		static string Format(Vector3 position) {
			return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", position.x, position.y);
		}
	}
}
