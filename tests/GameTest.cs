using System;
using System.IO;
using UnityEngine;
using Xunit;
using Example;
using TorvoLor.Adventure;
using TorvoLor.Core;
using TorvoLor.Framework;

namespace Tests {
	/// <summary>
	/// Starts the example's game afresh, with its own save folder, and plays command lines through
	/// it as the player would type them.
	/// </summary>
	public abstract class GameTest : IDisposable {
		readonly string _saveFolder = Path.Combine(Path.GetTempPath(), "adventure-tests", Guid.NewGuid().ToString("N"));

		protected GameTest() {
			Application.persistentDataPath = _saveFolder;
			Player.Start();
		}

		protected static AdventureGame game {
			get { return AdventureGame.Instance; }
		}

		protected static void Play(params string[] lines) {
			foreach (string line in lines) {
				Assert.True(Player.Run(line), line);
			}
		}

		/// <summary>
		/// A new game, standing in the village once it has faded in.
		/// </summary>
		protected static void NewGame() {
			Play("call NewGame", "wait 1");
		}

		protected static string Shown() {
			return Player.Describe();
		}

		/// <summary>
		/// Cleans up whatever happened, then fails the test if a script threw.
		/// </summary>
		public void Dispose() {
			int exceptions = Engine.exceptionCount;
			try {
				Engine.Reset();
			} finally {
				TextManager.language = "en";
				BaseUIManager.useBigFont = false;
				if (Directory.Exists(_saveFolder)) {
					Directory.Delete(_saveFolder, true);
				}
				Application.persistentDataPath = null;
			}
			Assert.Equal(0, exceptions);
		}
	}
}
