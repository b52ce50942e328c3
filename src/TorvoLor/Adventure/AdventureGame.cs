using UnityEngine;
using TorvoLor.Framework;
using TorvoLor.Core;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	/// <summary>
	/// Singleton game controller: Awake keeps only the first instance, sets Instance and caches the
	/// sibling components that the other adventure classes reach through it.
	/// </summary>
	public class AdventureGame : BaseGameController {

		/// <summary>
		/// A public static reference to the current instance.
		/// </summary>
		public static AdventureGame Instance = null;

		/// <summary>
		/// Returns if the game is in game mode, when the player can play.
		/// </summary>
		/// <returns><c>true</c> if the game preference is running; otherwise, <c>false</c>.</returns>
		public static bool isRunning {
			get {
				// Reads Instance without a null check, so this throws if called before Awake has
				// run or after the instance is gone.
				return Instance.state == GameState.Running;
			}
		}
		
		public static bool isPaused {
			get {
				return Instance.state == GameState.Paused;
			}
		}

		/// <summary>
		/// The level a new game starts in.
		/// </summary>
		public LevelConnection startLevel = null;
		/// <summary>
		/// Loaded by MainMenu and EndGame with forceLevelLoading false, so if the main menu scene
		/// is already loaded only the spawn point is looked up.
		/// </summary>
		public LevelConnection mainMenuLevel = null;

		/// <summary>
		/// Holds the connection across a level load so LoadLevelData can place the player at the
		/// matching entry once the new scene exists; it is cleared after use.
		/// </summary>
		private LevelConnection _lastConnection = null;
		
		/// <summary>
		/// The focus prefab shown in front of the first active script of the player.
		/// </summary>
		public GameObject focusPrefab = null;
		
		/// <summary>
		/// The sequence player which is used to play all sequences of the game.
		/// Read more at <see cref="StoryPlayer"/>.
		/// </summary>
		[HideInInspector]
		public StoryPlayer storyPlayer = null;

		[HideInInspector]
		public AdventureUIManager uiManager;

		[HideInInspector]
		public AdventureInventory inventory;
		
		[HideInInspector]
		public AdventureInputController inputController;

		[HideInInspector]
		public SequencePlayer sequencePlayer;

		[HideInInspector]
		public SaveGameManager saveGameManager;

		[HideInInspector]
		public Messenger messenger;

		[HideInInspector]
		public AdventureAudioManager adventureAudioManager;
		
		/// <summary>
		/// Optional file containing version information about the project;
		/// this is e.g. used by the DrawVersionString component to show a
		/// version string in the user interface.
		/// </summary>
		public TextAsset versionFile = null;

		/// <summary>
		/// The main speaker, which will be used when an actor is talking which
		/// does not have a specific speaker (means <c>storySpeaker</c> is null).
		/// </summary>
		public Speaker mainSpeaker = null;

		/// <summary>
		/// If the player want to use the wrong item on an GameObject which has
		/// a character component.
		/// </summary>
		public Sequence wrongItemOnCharacterDialogue = null;

		/// <summary>
		/// If the player want to use the wrong item on an GameObject which does
		/// not have a character component.
		/// </summary>
		public Sequence wrongItemDialogue = null;

		/// <summary>
		/// Set this to <c>false</c> to show the game without an inventory.
		/// </summary>
		public bool showInventory = true;
		
		#region Unity
		
		private void Awake() {
			// Init returning false means another controller already exists; Instance must not be
			// overwritten in that case, so the return comes before the assignment.
			if (!Init()) {
				// another version of this object already exists in this scene: destroy this one
				DestroyImmediate(gameObject);
				return;
			}

			Instance = this;

			storyPlayer = ScriptableObject.CreateInstance<StoryPlayer>();
			uiManager = FindObjectOfType<AdventureUIManager>();
			inventory = GetComponent<AdventureInventory>();
			inputController = GetComponent<AdventureInputController>();
			// The base class keeps its own inputController field; both must point at the same
			// component so base logic and this class see one input source.
			base.inputController = inputController;
			sequencePlayer = GetComponent<SequencePlayer>();
			saveGameManager = GetComponent<SaveGameManager>();
			messenger = GetComponent<Messenger>();
			adventureAudioManager = GetComponent<AdventureAudioManager>();

			// && binds tighter than ||, so this reads (Android and width >= 1500) or height >=
			// 1500: any platform with a screen at least 1500 high gets the big font.
			if (Application.platform == RuntimePlatform.Android && Screen.width >= 1500 || Screen.height >= 1500) {
				BaseUIManager.useBigFont = true;
			}
		}
		
		protected override void Update() {
			base.Update();

			if (Input.GetKeyDown(KeyCode.F12)) {
				MakeScreenshot();
			}
		}

		protected void MakeScreenshot() {
			// Second resolution in the timestamp keeps names unique unless two shots are taken
			// within the same second, which then share one file name.
			string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
			// Writes next to the Assets/Data folder, e.g.
			// "screenshot_1920x1080_2015-01-02_13-04-05.png".
			string filename = Application.dataPath + "/../screenshot_" + Screen.width + "x" + Screen.height + "_" + timestamp + ".png";

			Application.CaptureScreenshot(filename);
		}
		#endregion
		
		#region Protected
		/// <summary>
		/// Runs after a level has loaded: refreshes the grid reference, places the player from a
		/// pending connection, then fades the scene in.
		/// </summary>
		protected override void LoadLevelData() {
			GameObject levelController = GameObject.Find ("LevelController");
			// Without a LevelController holding a LevelGrid, levelGrid is set to null so no grid
			// from the previous scene is kept.
			if (levelController && levelController.GetComponent<LevelGrid>() != null) {
				levelGrid = levelController.GetComponent<LevelGrid>();
			} else {
				levelGrid = null;
			}

			if (_lastConnection != null) {
				FindSpawnPoint(_lastConnection);
				_lastConnection = null;
			}

			if (uiManager != null) {
				uiManager.sceneFader.FadeIn();
			}
		}		
		#endregion
		
		#region Public
		public void Load(LevelConnection connection, bool forceLevelLoading = false) {			
			if (connection != null) {
				// Same scene and no force: only the player is moved, nothing is reloaded and
				// _lastConnection stays untouched.
				if (connection.levelName == Application.loadedLevelName && !forceLevelLoading) {
					FindSpawnPoint(connection);
				}
				else {
					_lastConnection = connection;
					StartCoroutine(LoadLevel(connection.levelName));
				}
			}
			else {
				Debug.LogWarning("No Connection to other level found");
			}
		}

		public void Load(string levelName) {
			// A running sequence is stopped first so its events do not fire into the scene that
			// replaces it.
			if (storyPlayer.isPlaying) {
				storyPlayer.Stop();
			}

			// Restores normal speed in case a pause had set timeScale to 0, which would otherwise
			// carry into the new level.
			Time.timeScale = 1.0f;
			StartCoroutine(LoadLevel(levelName));
		}

		/// <summary>
		/// Starts a new game. Resets all data, load the start level and start the story (introduction).
		/// </summary>
		public void NewGame () {
			// Reset story data
			storyPlayer.values.Reset();
			// Reset game state data
			gameStateData.Reset();

			// Clear the inventory (e.g. used when starting from the main menu again).
			inventory.Clear();

			Time.timeScale = 1.0f;

			// Forced so a new game reloads the start level even when it is the scene already
			// shown, giving fresh scene state.
			Load(startLevel, true);
		}
		
		/// <summary>
		/// Ends the game. Really only clears auto save file and switches
		/// from the current game back to the main menu.
		/// </summary>
		public void EndGame () {
			// The auto save only lives in memory, so clearing it before leaving stops "continue"
			// from resuming a finished game.
			saveGameManager.ClearAutoSave ();

			MainMenu ();
		}

		/// <summary>
		/// Only sets the state; timeScale is not touched here, which is why the load paths reset it
		/// themselves.
		/// </summary>
		public override void Pause() {
			state = GameState.Paused;
		}

		public void MainMenu() {
			// As in Load(string), a playing story ends here, whatever items follow.
			if (storyPlayer.isPlaying) {
				storyPlayer.Stop();
			}

			Time.timeScale = 1.0f;
			Load (mainMenuLevel, false);
		}
		
		public override object GetPrefab(System.Type type) {
			// The focus effect's prefab type is served from focusPrefab; every other type falls
			// through to the base lookup.
			if (type == typeof(FadeInFadeOutSprites)) {
				return focusPrefab;
			}
			
			return base.GetPrefab(type);
		}
		#endregion
		
		#region Private
		
		/// <summary>
		/// Moves the player to every LevelEntry whose incomingConnection matches; with several
		/// matches the last one found wins, and with none the player stays put.
		/// </summary>
		private void FindSpawnPoint(LevelConnection connection) {
			LevelEntry[] levelEntries = FindObjectsOfType<LevelEntry>();
			foreach (LevelEntry entry in levelEntries) {
				if (entry.incomingConnection == connection) {
					GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
					
					if (playerObject != null) {
						Actor actor = playerObject.GetComponent<Actor>();
					
						if (actor != null) {
							// Reset comes before the move so any ongoing walk or action does not
							// carry the actor away from the entry position.
							actor.Reset();
							actor.transform.position = entry.transform.position;
							actor.SetDisplayDirection(entry.lookToTheRight);
						}
					}
				}
			}
		}
		#endregion
	}
}
