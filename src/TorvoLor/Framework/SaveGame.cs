/*
 * Captures the running game as a snapshot, turns it into JSON and back, and puts it back into the
 * game. GetCurrentState reads the loaded level, the Player-tagged object's position, the story
 * values, the inventory and the hash list. GetJSON and FromJSON map these to the keys level,
 * position, values, inventory and gameState. Restoring takes two steps: LoadState, then LoadPos.
 */
using UnityEngine;
using Boomlagoon.JSON;
using TorvoLor.Adventure;

namespace TorvoLor.Framework {
	/// <summary>
	/// A snapshot of the game: level, player position, story values, inventory and game state data.
	/// </summary>
	public class SaveGame {
		public string levelName;

		private Vector3 _playerPosition;
		private JSONObject _values;
		private JSONObject _inventory;
		private JSONObject _gameStateData;

		public void GetCurrentState() {
			levelName = Application.loadedLevelName;

			GameObject player = GameObject.FindGameObjectWithTag("Player");
			// Without a Player-tagged object the earlier position stays, which is zero in a fresh
			// snapshot.
			if (player != null) {
				_playerPosition = player.transform.position;
			}

			_values = AdventureGame.Instance.storyPlayer.values.GetJSON();
			_inventory = AdventureGame.Instance.inventory.GetJSON();
			_gameStateData = BaseGameController.Instance.gameStateData.GetJSON();
		}

		/// <summary>
		/// Restores the values, the inventory and the game state data; the position waits for
		/// LoadPos, once the level is loaded.
		/// </summary>
		public void LoadState() {
			AdventureGame.Instance.storyPlayer.values.FromJSON(_values);
			AdventureGame.Instance.inventory.FromJSON(_inventory);
			BaseGameController.Instance.gameStateData.FromJSON(_gameStateData);
		}

		public void LoadPos() {
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player == null) {
				return;
			}

			Actor actor = player.GetComponent<Actor>();
			if (actor != null) {
				// Halting first clears any path target, so the next Update does not walk the
				// player on toward waypoints from before the load.
				actor.Reset();
			}
			player.transform.position = _playerPosition;
		}

		public JSONObject GetJSON() {
			JSONObject position = new JSONObject();
			position.Add("x", _playerPosition.x);
			position.Add("y", _playerPosition.y);
			position.Add("z", _playerPosition.z);

			JSONObject json = new JSONObject();
			json.Add("level", levelName);
			json.Add("position", position);
			json.Add("values", _values);
			json.Add("inventory", _inventory);
			json.Add("gameState", _gameStateData);
			return json;
		}

		public void FromJSON(JSONObject json) {
			levelName = json.GetString("level");

			JSONObject position = json.GetObject("position");
			// The coordinates are cast to float, as Vector3 holds them.
			_playerPosition = new Vector3((float)position.GetNumber("x"), (float)position.GetNumber("y"), (float)position.GetNumber("z"));

			_values = json.GetObject("values");
			_inventory = json.GetObject("inventory");
			_gameStateData = json.GetObject("gameState");
		}
	}
}
