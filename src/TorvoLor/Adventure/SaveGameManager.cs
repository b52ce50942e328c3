/*
 * Handles save games: one quicksave, up to maxSaves numbered slots and an autosave kept only in
 * memory. Slot timestamps are stored in PlayerPrefs under "savegame" plus the index, and game
 * state is written as JSON files in the persistent data path. Loading parses a file into a
 * SaveGame, restores its state, asks AdventureGame to load the saved level, and waits until the
 * game runs again before restoring the position. Awake fills the slot list that the properties
 * read.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using TorvoLor.Framework;
using TorvoLor.Core;

namespace TorvoLor.Adventure {

	public class SaveGameManager : MonoBehaviour {

		public const int maxSaves = 3;

		private bool _hasQuickSave;
		private SaveGame _autoSave;

		[NonSerialized] List<string> saveGameNames = new List<string>();

		public List<string> saveGames {
			get { return saveGameNames; }
		}

		public bool hasSaveGames {
			get { return saveGameNames.Count > 0;}
		}

		public bool canSaveInNewSlot {
			get { return saveGameNames.Count < maxSaves; }
		}

		public bool canLoadAndSave {
			get {
				return FileUtility.canLoadAndSaveFiles;
			}
		}

		public bool canSaveNow {
			get {
				return FileUtility.canLoadAndSaveFiles && AdventureGame.isRunning;
			}
		}

		public bool hasQuickSave {
			get {
				return _hasQuickSave;
			}
		}

		public bool hasAutosave {
			get { return _autoSave != null; }
		}

		
		public void Awake() {
			// In a web player nothing is read, so no quicksave or slot names are reported.
			if (Application.isWebPlayer) return;

			if (FileUtility.FileExists(GetFileName("quicksave"))) {
				_hasQuickSave = true;
			}

			// Only existing keys are added, so list positions can differ from slot numbers: with
			// slot 0 missing and slot 1 present, slot 1's timestamp sits at list index 0.
			for (int i=0; i<maxSaves; i++) {
				string keyName = "savegame" + i;

				if (PlayerPrefs.HasKey(keyName)) {
					saveGameNames.Add(PlayerPrefs.GetString(keyName));
				}
			}
		}

		public void QuickLoad () {
			if (!canLoadAndSave) {
				return;
			}

			Load("quicksave");
		}

		public void QuickSave () {
			if (!canSaveNow) {
				return;
			}

			Save("quicksave");
			_hasQuickSave = true;
		}

		public void Load (int index) {
			Load("savegame" + index);
		}

		public void Save (int index) {
			string keyName = "savegame" + index;
			string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

			PlayerPrefs.SetString(keyName, time);
			if (index >= saveGameNames.Count) {
				saveGames.Add(time);
			}
			else {
				saveGames[index] = time;
			}

			Save(keyName);
		}

		/// <summary>
		/// Being static, this clears the files and PlayerPrefs keys but not the name list or
		/// quicksave flag of a live manager.
		/// </summary>
		public static void DeleteAllSaveGames() {
			FileUtility.DeleteFile(GetFileName("quicksave"));

			for (int i=0; i<maxSaves; i++) {
				string keyName = "savegame" + i;
				FileUtility.DeleteFile(GetFileName(keyName));

				if (PlayerPrefs.HasKey(keyName)) {
					PlayerPrefs.DeleteKey(keyName);
				}
			}
		}

		public void AutoSave() {
			_autoSave = new SaveGame();
			_autoSave.GetCurrentState();
		}

		public void LoadAutoSave() {
			StartCoroutine(Loading (_autoSave));
		}

		// ##################################################
		// #### Protected
		// ##################################################

		protected static string GetFileName (string saveName) {
			// For example, "quicksave" becomes persistentDataPath/quicksave.json.
			return Application.persistentDataPath + "/" + saveName + ".json";
		}

		protected void Load (string saveName) {
			SaveGame saveGame = new SaveGame();
			string path = GetFileName(saveName);

			// A missing file is ignored and no loading coroutine starts.
			if (FileUtility.FileExists(path)) {
				string json = FileUtility.ReadTextFile(path);
				saveGame.FromJSON(JSONObject.Parse(json));
				StartCoroutine(Loading (saveGame));
			}
		}

		protected void Save (string saveName) {
			SaveGame saveGame = new SaveGame();
			saveGame.GetCurrentState();

			string path = GetFileName(saveName);
			string json = saveGame.GetJSON().ToString();

			FileUtility.WriteTextFile(path, json);

			AdventureGame.Instance.messenger.Message(TextManager.Text("GameSaved"));
		}

		protected IEnumerator Loading(SaveGame saveGame) {
			saveGame.LoadState();
			// The position is applied only after the loop below sees the game running again, once
			// the requested level has finished loading.
			AdventureGame.Instance.Load(saveGame.levelName);

			// Wait until the new level was loaded.		
			while (!AdventureGame.isRunning) {
				yield return null;
			}
			
			saveGame.LoadPos();
		}

		public void ClearAutoSave() {
			_autoSave = null;
		}
	}
}
