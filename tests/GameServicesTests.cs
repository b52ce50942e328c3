/*
 * Checks the game's services as a player reaches them: the menu calls, save slots, messages, input
 * navigation, the gamepad and dialogue display. The tests drive the example game with Play
 * commands and read Shown(), the player's position, the inventory and the story values. The
 * helpers walk to fixed spots such as the shell and the captain's point of action, and build
 * custom story items whose ids and next links are set by hand. FadingTimerTests works on a reset
 * world, stepping it with Engine.Frame, and needs no game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Example;
using TorvoLor.Adventure;
using TorvoLor.Core;
using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace Tests {
	/// <summary>
	/// The game services as the player meets them in the example's game.
	/// </summary>
	public class GameServicesTests : GameTest {
		static Vector3 playerPosition {
			get { return GameObject.FindGameObjectWithTag("Player").transform.position; }
		}

		/// <summary>
		/// Display names joined with ", ", for example "Rope, Shell".
		/// </summary>
		static string Items() {
			return string.Join(", ", game.inventory.GetItemList().Select(item => item.displayName));
		}

		/// <summary>
		/// Allows 0.05 of drift and puts the actual position in the failure message.
		/// </summary>
		static void AssertPlayerAt(Vector2 expected) {
			Assert.True(Vector2.Distance(expected, playerPosition) < 0.05f, "player at " + playerPosition);
		}

		static void PickUpShell() {
			// The four seconds cover the walk to the shell; the click then closes its line.
			Play("click 3 -3", "wait 4", "click 0 0", "wait 0.5");
		}

		/// <summary>Walks to the captain's point of action, so a click on him talks at once.</summary>
		static void StandByCaptain() {
			Play("click -3 2", "wait 2");
		}

		/// <summary>
		/// Unlike the Story helper in ActorsTests, the id and next link come from the caller, so
		/// menus and branches can be wired freely.
		/// </summary>
		static StoryItem Custom(int id, string action, string content, Object asset, int next) {
			return new StoryItem { id = id, type = StoryItem.StoryItemType.Custom, actionName = action, content = content, asset = asset, next = next };
		}

		[Fact]
		public void NewGame_ResetsTheGameAndFadesInAtTheEntry() {
			NewGame();
			PickUpShell();
			game.storyPlayer.SetBoolValue("captainMet", true);

			// The NewGame call loads the village afresh, and the checks below find the earlier
			// shell pickup and story flag undone.
			Play("call NewGame");
			// The village is loaded; the player, moved away, must be put at the entry.
			GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(4, 3, 0);
			Image fader = game.uiManager.sceneFader.GetComponent<Image>();
			Play("wait 0.5");
			// The fader is half way after 0.5 s and fully clear at 1.1 s.
			Assert.InRange(fader.color.a, 0.3f, 0.7f);
			Play("wait 0.6");
			Assert.Equal(0f, fader.color.a);
			Assert.Equal("Village", Application.loadedLevelName);
			Assert.Equal(GameState.Running, game.state);
			AssertPlayerAt(new Vector2(-6, 0));
			Assert.Equal("Rope", Items());
			Assert.False(game.storyPlayer.IsTrue("captainMet"));
			GameObject shell = GameObject.Find("ShellOnTheBeach");
			Assert.NotNull(shell);

			// A connection into the level shown only moves the player there.
			Play("click -6 -3", "wait 1.5");
			// Loading the start level while it is shown keeps the scene: the shell found before is
			// still there, and the player goes back to (-6, 0).
			game.Load(game.startLevel);
			AssertPlayerAt(new Vector2(-6, 0));
			Play("wait 0.5");
			Assert.True(shell != null);
			Assert.Equal(GameState.Running, game.state);
		}

		[Fact]
		public void MenuButtons_PauseResumeScreenshotMainMenuAndEndGame() {
			NewGame();
			StandByCaptain();
			// The game is paused during the captain's first line; the click 0.5 s later must not
			// move the dialogue on.
			Play("click -3 3", "call Pause", "wait 0.5", "click 0 0");
			Assert.Equal(GameState.Paused, game.state);
			// AdventureGame's pause only stops the play, not the clock.
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("ContentText \"Ahoy! Who goes there?\"", Shown());
			// After Resume the same click advances to the answers.
			Play("call Resume", "wait 0.5", "click 0 0");
			Assert.Equal(GameState.Sequence, game.state);
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("Choice1 \"Nobody.\"", Shown());
			// Picking an answer and closing the last line returns to Running; a Pause and Resume
			// outside a dialogue leave it there.
			Play("wait 0.3", "ui Choice1", "wait 0.5", "click 0 0", "call Pause", "call Resume");
			Assert.Equal(GameState.Running, game.state);

			string folder = Path.GetDirectoryName(Application.dataPath);
			System.DateTime start = System.DateTime.UtcNow.AddSeconds(-1);
			Play("key F12");
			// Only screenshots written since one second before F12 are counted, and they are then
			// deleted so the folder stays as it was.
			string[] shots = Directory.GetFiles(folder, "screenshot_1024x768_*.png").Where(file => File.GetLastWriteTimeUtc(file) >= start).ToArray();
			Assert.NotEmpty(shots);
			foreach (string shot in shots) {
				File.Delete(shot);
			}

			// Going to the main menu during a dialogue ends it.
			Play("click -3 3", "wait 0.5", "call LoadMainMenu", "wait 1");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(GameState.Running, game.state);
			Assert.DoesNotContain("ContentText", Shown());
			Assert.True(game.saveGameManager.hasAutosave);
			// After the autosave is loaded and EndGame is called, no autosave is left.
			Play("call LoadAutoSave", "wait 1", "call EndGame", "wait 1");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(GameState.Running, game.state);
			Assert.False(game.saveGameManager.hasAutosave);
		}

		[Fact]
		public void SaveGames_QuickSlotsAndAutoSaveRestoreTheGame() {
			NewGame();
			Play("button QuickSave");
			// The quicksave is taken before the shell is picked up, which is what QuickLoad later
			// brings back.
			Assert.Contains("MessengerText \"Game saved\"", Shown());
			PickUpShell();
			game.storyPlayer.SetBoolValue("captainMet", true);
			Vector3 saved = playerPosition;
			Play("call Save 0", "call LoadMainMenu", "wait 1");
			Assert.Equal("MainMenu", Application.loadedLevelName);

			Play("call Load 0", "wait 1");
			Assert.Equal("Village", Application.loadedLevelName);
			AssertPlayerAt(saved);
			Assert.Equal("Rope, Shell", Items());
			Assert.True(game.storyPlayer.IsTrue("captainMet"));
			Assert.Null(GameObject.Find("ShellOnTheBeach"));

			// QuickLoad restores that early state: the shell is back on the beach and the flag is
			// unset.
			Play("button QuickLoad", "wait 1");
			AssertPlayerAt(new Vector2(-6, 0));
			Assert.Equal("Rope", Items());
			Assert.False(game.storyPlayer.IsTrue("captainMet"));
			Assert.NotNull(GameObject.Find("ShellOnTheBeach"));

			// The autosave from the trip to the main menu holds the later state, with the shell.
			Play("call LoadAutoSave", "wait 1");
			AssertPlayerAt(saved);
			Assert.Equal("Rope, Shell", Items());
			Assert.Null(GameObject.Find("ShellOnTheBeach"));

			Play("call Save 1", "call Save 2");
			string folder = Application.persistentDataPath;
			// Each slot is kept twice: its name in PlayerPrefs, matching saveGames, and its data
			// in savegameN.json under persistentDataPath.
			for (int slot = 0; slot < 3; slot++) {
				Assert.Equal(PlayerPrefs.GetString("savegame" + slot), game.saveGameManager.saveGames[slot]);
				Assert.True(File.Exists(Path.Combine(folder, "savegame" + slot + ".json")));
			}
			// An item the game no longer has is left out of the loaded inventory.
			string save = Path.Combine(folder, "savegame1.json");
			// Adds "Anchor" before "Shell" in the saved item list.
			File.WriteAllText(save, File.ReadAllText(save).Replace("\"Shell\"]", "\"Anchor\",\"Shell\"]"));
			Play("call Load 1", "wait 1");
			Assert.Equal("Rope, Shell", Items());
			// Deleting removes every JSON file and each slot key.
			Play("call DeleteAllSaveGames");
			Assert.Empty(Directory.GetFiles(folder, "*.json"));
			Assert.False(PlayerPrefs.HasKey("savegame0") || PlayerPrefs.HasKey("savegame1") || PlayerPrefs.HasKey("savegame2"));
		}

		[Fact]
		public void Messages_FadeInHoldAndOut_AndDialogueIgnoresTheFirstClick() {
			NewGame();
			Text message = GameObject.Find("MessengerText").GetComponent<Text>();
			Play("button QuickSave", "wait 0.1");
			// The alpha grows by at least 0.1 between 0.1 s and 0.2 s and is full by 1 s. It is
			// falling at 2.5 s and disabled by 2.9 s.
			float rising = message.color.a;
			Play("wait 0.1");
			Assert.InRange(rising, 0.1f, message.color.a - 0.1f);
			Play("wait 0.8");
			Assert.Equal(1f, message.color.a);
			Play("wait 1.5");
			float falling = message.color.a;
			Play("wait 0.1");
			Assert.InRange(message.color.a, 0.1f, falling - 0.1f);
			Assert.True(message.enabled);
			Play("wait 0.3");
			Assert.False(message.enabled);

			// 0.3 s after the dialogue starts a click is still too early; 0.8 s after, it goes on.
			StandByCaptain();
			Play("click -3 3", "wait 0.2", "click 0 0");
			Assert.Contains("ContentText \"Ahoy! Who goes there?\"", Shown());
			Play("wait 0.5", "click 0 0");
			Assert.Contains("Choice1 \"Nobody.\"", Shown());
		}

		[Fact]
		public void Navigation_KeyboardChoosesAnswersAndMovesTheInventorySelection() {
			NewGame();
			StandByCaptain();
			Play("click -3 3", "wait 0.5", "axis VerticalKeys 1", "axis VerticalKeys 0", "button Submit", "wait 0.3");
			Assert.Contains("Choice1 \"Nobody.\"", Shown());
			// Down then Submit chooses the answer whose reply is shown at font size 14.
			Play("axis VerticalKeys -1", "wait 0.1", "axis VerticalKeys 0", "button Submit");
			Assert.Contains("ContentText \"Then off with you!\" 14", Shown());
			// F11 toggles the big font of the shown texts.
			Play("key F11");
			Assert.Contains("ContentText \"Then off with you!\" 24", Shown());
			Play("key F11");
			Assert.Contains("ContentText \"Then off with you!\" 14", Shown());
			// An item used from the inventory shuts it, and the arrow keys no longer step it.
			game.inventory.Add(game.inventory.GetDatabase().Find(item => item.name == "Shell"));
			// The Shell is used from the open inventory; afterwards the inventory is shut and the
			// arrow key leaves Rope selected.
			Play("wait 0.5", "button Submit", "wait 0.5", "button Inventory", "button Use", "wait 0.5", "button Submit", "wait 0.5", "axis HorizontalKeys 1", "axis HorizontalKeys 0");
			Assert.Contains("inventory shut: Rope, Shell, selected Rope", Shown());
		}

		[Fact]
		public void Gamepad_SwitchesTheSchemeUsesTheNearestAndOpensTheInventory() {
			NewGame();
			// gamepadInput stays null until a gamepad is attached.
			Assert.Null(game.gamepadInput);
			// Held, the stick walks the player; let go, the player stops.
			Play("gamepad attach", "stick 0 -1", "wait 0.5", "stick 0 0", "wait 0.5");
			// Half a second of stick down takes the player from (-6, 0) to (-6, -1.6), and the
			// player stays there once the stick is released.
			AssertPlayerAt(new Vector2(-6, -1.6f));
			StandByCaptain();
			// Action2 switches to the gamepad scheme and toggles the inventory.
			Play("pad Action2");
			Assert.Equal(InputScheme.Gamepad, game.inputController.inputScheme);
			Assert.True(game.inventory.isOpen);
			Play("pad Action2");
			Assert.False(game.inventory.isOpen);

			// Action1 uses the nearest usable, the captain, and then advances his line.
			Play("pad Action1");
			Assert.Contains("ContentText \"Ahoy! Who goes there?\"", Shown());
			Play("wait 0.5", "pad Action1");
			Assert.Contains("Choice1 \"Nobody.\"", Shown());
			// A later menu with fewer answers starts with none picked.
			Sequence menus = ScriptableObject.CreateInstance<Sequence>();
			menus.items.Add(new StoryItem { id = 0, type = StoryItem.StoryItemType.Start, next = 1 });
			// Menu 1 offers answers 2 to 4, each leading on to menu 5, which offers only 2 and 3;
			// Shown() then lists Answer 3 as Choice1.
			menus.items.Add(new StoryItem { id = 1, type = StoryItem.StoryItemType.Multi, connections = new[] { 2, 3, 4 } });
			menus.items.Add(new StoryItem { id = 5, type = StoryItem.StoryItemType.Multi, connections = new[] { 2, 3 } });
			for (int id = 2; id <= 4; id++) {
				menus.items.Add(new StoryItem { id = id, type = StoryItem.StoryItemType.Text, content = "Answer " + id, next = 5 });
			}
			game.sequencePlayer.Play(menus);
			Play("wait 0.5", "pad DPadDown", "pad DPadDown", "pad DPadDown", "pad Action1", "wait 0.3", "pad Action1");
			Assert.Contains("Choice1 \"Answer 3\"", Shown());
			Play("gamepad detach", "wait 0.1");
			Assert.Null(game.gamepadInput);
		}

		[Fact]
		public void Dialogue_ShowsSpeakersChoicesImagesAndTimedActions() {
			NewGame();
			Sequence pictures = ScriptableObject.CreateInstance<Sequence>();
			pictures.items.Add(new StoryItem { id = 0, type = StoryItem.StoryItemType.Start, next = 1 });
			// LogoAction gets the content "1". The Logo is shown at 0.1 s, and the Map has
			// replaced it by 1.3 s.
			pictures.items.Add(Custom(1, "LogoAction", "1", Sprite.Create("Logo"), 2));
			pictures.items.Add(Custom(2, "ImageAction", "", Sprite.Create("Map"), 3));
			// Sets gold to 9, so the ##gold## placeholder in item 5 reads 9.
			pictures.items.Add(new StoryItem { id = 3, type = StoryItem.StoryItemType.Set, setConditionType = StoryItem.SetConditionType.SetNumber, key = "gold", content = "9", next = 4 });
			pictures.items.Add(Custom(4, "ToggleBackgroundAction", "", null, 5));
			pictures.items.Add(new StoryItem { id = 5, type = StoryItem.StoryItemType.Text, asset = game.mainSpeaker, content = "Rich: ##gold## gold" });
			game.sequencePlayer.Play(pictures);
			Play("wait 0.1");
			Assert.Contains("ImageDisplay=Logo", Shown());
			Play("wait 1.2");
			Assert.Contains("ImageDisplay=Map", Shown());
			// The Use button moves on from the image to the text line.
			Play("wait 1", "button Use", "wait 0.3");
			string shown = Shown();
			Assert.DoesNotContain("ImageDisplay", shown);
			// The placeholder is filled in, and the toggled background stays hidden.
			Assert.Contains("ContentText \"Rich: 9 gold\"", shown);
			Assert.DoesNotContain("ContentBackground", shown);
			Play("click 0 0", "wait 0.3");
			Assert.Equal(GameState.Running, game.state);

			// The crate's story waits a second, then gives the hook: no other test times the wait.
			Play("click -5 -3", "wait 2", "click 0 0", "wait 0.5");
			Assert.Equal("Rope", Items());
			Play("wait 0.7");
			Assert.Equal("Rope, Hook", Items());
			Play("wait 0.5", "click 0 0");

			// Starting away from the captain, the walk and his first line fit in three seconds.
			// The player's answers carry the Hero portrait, with "A friend." at size 14.
			Play("click -3 3", "wait 3", "click 0 0");
			shown = Shown();
			Assert.Contains("PortraitText \"Hero\"", shown);
			Assert.Contains("Choice0 \"A friend.\" 14; Choice1 \"Nobody.\"", shown);
		}

		[Fact]
		public void LanguageChange_ReloadsTheItemsContentFromTheTextTable() {
			NewGame();
			Sequence note = ScriptableObject.CreateInstance<Sequence>();
			note.items.Add(new StoryItem { id = 0, type = StoryItem.StoryItemType.Start, next = 1 });
			// contentKey names the text table entry. Setting TextManager.language to de replaces
			// the item's content right away.
			StoryItem line = new StoryItem { id = 1, type = StoryItem.StoryItemType.Text, asset = game.mainSpeaker, content = "The inventory is empty", contentKey = "InventoryEmpty" };
			note.items.Add(line);
			game.sequencePlayer.Play(note);
			TextManager.language = "de";
			Assert.Equal("Das Inventar ist leer", line.content);
		}

		[Fact]
		public void SaveGameManager_ListsSlotNamesAtAwake_AndSavingOverwritesOrAppends() {
			// The slot names go into PlayerPrefs before Player.Start restarts the game, so the
			// save manager lists them when it wakes.
			PlayerPrefs.SetString("savegame0", "first");
			PlayerPrefs.SetString("savegame1", "second");
			// The player quits and starts the game again.
			Assert.Equal(0, Engine.exceptionCount);
			Player.Start();
			List<string> names = game.saveGameManager.saveGames;
			Assert.Equal(new[] { "first", "second" }, names);

			NewGame();
			// Saving slot 0 replaces its name in place; saving slot 2 when only two names exist
			// adds a third.
			Play("call Save 0");
			Assert.Equal(2, names.Count);
			Assert.Equal(PlayerPrefs.GetString("savegame0"), names[0]);
			Assert.NotEqual("first", names[0]);
			Assert.Equal("second", names[1]);
			Play("call Save 2");
			Assert.Equal(3, names.Count);
			Assert.Equal(PlayerPrefs.GetString("savegame2"), names[2]);
		}

		[Fact]
		public void DestroyPermanently_StaysGoneWhenItsLevelReloads() {
			NewGame();
			Engine.Build(() => new GameObject("Barrel").AddComponent<DestroyPermanently>());
			Play("wait 0.1");
			GameObject.Find("Barrel").GetComponent<DestroyPermanently>().Execute();
			Play("wait 0.1");
			Assert.Null(GameObject.Find("Barrel"));

			// A barrel built again in the reloaded village removes itself, while one built in the
			// forest stays, so the record is kept per level.
			game.Load("Village");
			Play("wait 1");
			Engine.Build(() => new GameObject("Barrel").AddComponent<DestroyPermanently>());
			Play("wait 0.1");
			Assert.Null(GameObject.Find("Barrel"));

			game.Load("Forest");
			Play("wait 1");
			Engine.Build(() => new GameObject("Barrel").AddComponent<DestroyPermanently>());
			Play("wait 0.1");
			Assert.NotNull(GameObject.Find("Barrel"));
		}

		class Receiver : INavigationInput {
			/// <summary>
			/// Records each navigation call in order, so a test can compare which inputs reached
			/// which receiver.
			/// </summary>
			public readonly List<string> calls = new List<string>();
			public void InputUp() { calls.Add("Up"); }
			public void InputDown() { calls.Add("Down"); }
			public void InputLeft() { calls.Add("Left"); }
			public void InputRight() { calls.Add("Right"); }
			public void InputEnter() { calls.Add("Enter"); }
			public void InputBack() { calls.Add("Back"); }
		}

		[Fact]
		public void NavigationInput_FiresOnEdgesForTheReceiverAddedLast() {
			var first = new Receiver();
			var last = new Receiver();
			game.baseNavigationInput.Add(first);
			game.baseNavigationInput.Add(last);
			Play("button Submit");
			// Holding 1 for 0.2 s gives one Right, and a jump from 1 straight to -1 gives Left
			// without passing 0.
			Play("axis HorizontalKeys 1", "wait 0.2", "axis HorizontalKeys -1");
			Play("axis HorizontalKeys 0", "axis HorizontalKeys -1", "axis HorizontalKeys 0");
			// 0.2 gives nothing; only the step to 1 gives Up.
			Play("axis VerticalKeys 0.2", "axis VerticalKeys 1", "axis VerticalKeys -1", "axis VerticalKeys 0");
			Play("button Cancel");
			game.baseNavigationInput.Remove(last);
			// With 'last' removed, this Submit reaches 'first' as Enter.
			Play("button Submit");
			Assert.Equal(new[] { "Right", "Left", "Left", "Up", "Down", "Back" }, last.calls);
			Assert.Equal(new[] { "Enter" }, first.calls);
		}
	}

	public class FadingTimerTests : System.IDisposable {
		/// <summary>
		/// Resets the shared world before and after, since the timers read its clock and time
		/// scale.
		/// </summary>
		public FadingTimerTests() {
			Engine.Reset();
		}

		public void Dispose() {
			Engine.Reset();
		}

		[Fact]
		public void FadingTimerAndTimer_RunThroughTheirPhasesInScaledTime() {
			// The three phases of a fade play in the messenger's test; here the fade-in alone.
			var fadeInOnly = new FadingTimer(0.5f);
			var timer = new Timer(1f);
			// Two frames of 0.5 s each: the 1 s timer ends on the second, and the 0.5 s fade-in
			// ends on the first and stays at progress 1.
			for (int step = 0; step < 2; step++) {
				Engine.Frame(0.5f);
				fadeInOnly.Update();
				timer.Update();
				Assert.Equal(step >= 1, timer.hasEnded);
			}
			Assert.True(fadeInOnly.hasEnded);
			Assert.Equal(1f, fadeInOnly.progress);

			fadeInOnly.Reset();
			Assert.Equal(0f, fadeInOnly.progress);
			Assert.False(fadeInOnly.hasEnded);
			fadeInOnly.Stop();
			Assert.True(fadeInOnly.hasEnded);

			timer = new Timer(1f);
			// With timeScale 0, a 2 s frame adds no scaled time, so the new timer does not end.
			Time.timeScale = 0f;
			Engine.Frame(2f);
			timer.Update();
			Assert.False(timer.hasEnded);
		}
	}
}
