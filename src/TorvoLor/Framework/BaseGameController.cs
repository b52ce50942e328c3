using System;
using System.Collections;
using UnityEngine;

namespace TorvoLor.Framework {
	/// <summary>
	/// Settings of the running application.
	/// </summary>
	[Serializable]
	public class ApplicationInfo {
		public bool usesGamepad;
	}

	/// <summary>
	/// The game controller: the first one lives across level loads, holds the game state and the
	/// services on its object, and loads levels.
	/// </summary>
	public class BaseGameController : MonoBehaviour {
		public static BaseGameController Instance = null;

		public GameState state = GameState.Running;
		public IInputController inputController;
		public LevelGrid levelGrid;
		public BaseAudioManager audioManager;
		public BaseNavigationInput baseNavigationInput;
		/// <summary>
		/// Null while no gamepad is attached.
		/// </summary>
		public GamepadInput gamepadInput;
		public ApplicationInfo applicationInfo = new ApplicationInfo();
		public GameStateData gameStateData = new GameStateData();

		private bool _levelWasLoaded;
		private bool _inSequence;

		/// <summary>
		/// The first controller wins and is kept across loads; a second one gets false.
		/// </summary>
		protected bool Init() {
			if (Instance != null && Instance != this) {
				return false;
			}

			Instance = this;
			DontDestroyOnLoad(gameObject);
			audioManager = GetComponent<BaseAudioManager>();
			baseNavigationInput = GetComponent<BaseNavigationInput>();
			return true;
		}

		/// <summary>
		/// Keeps gamepadInput, updated once a frame, while a gamepad is attached.
		/// </summary>
		protected virtual void Update() {
			if (InControl.InputManager.ActiveDevice != null) {
				if (gamepadInput == null) {
					gamepadInput = new GamepadInput();
				}
				gamepadInput.Update();
			} else {
				gamepadInput = null;
			}
		}

		protected virtual void OnLevelWasLoaded(int level) {
			_levelWasLoaded = true;
		}

		/// <summary>
		/// Loads the level (at the end of the frame), waits for it, then reads its data.
		/// </summary>
		protected IEnumerator LoadLevel(string name) {
			state = GameState.Loading;
			_levelWasLoaded = false;
			Application.LoadLevel(name);

			while (!_levelWasLoaded) {
				yield return null;
			}

			LoadLevelData();
			// A story that goes on across the load (TeleportAction) keeps the game in its sequence.
			state = _inSequence ? GameState.Sequence : GameState.Running;
		}

		/// <summary>
		/// Runs once a loaded level has started, before the state goes back to Running. The game's
		/// controller overrides it, and Pause, without calling the base.
		/// </summary>
		protected virtual void LoadLevelData() {
		}

		public virtual void Pause() {
		}

		/// <summary>
		/// Back to the sequence when one was playing at the pause.
		/// </summary>
		public void Resume() {
			state = _inSequence ? GameState.Sequence : GameState.Running;
			Time.timeScale = 1f;
		}

		public void StartSequence() {
			state = GameState.Sequence;
			_inSequence = true;
		}

		public void EndSequence() {
			_inSequence = false;
			if (state == GameState.Sequence) {
				state = GameState.Running;
			}
		}

		/// <summary>
		/// The prefab the game uses for the type; the base controller holds none.
		/// </summary>
		public virtual object GetPrefab(Type type) {
			return null;
		}
	}
}
