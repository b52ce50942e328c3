/*
 * Plays the example adventure through scripted input and checks what follows. Most tests start a
 * game with NewGame, feed Play command strings such as clicks, waits, axes, buttons, UI presses
 * and drags, and then read the state back from Shown(), the player's position, the inventory and
 * the story values. The helpers at the top find scene objects by name or tag, build short story
 * sequences and obstacle boxes, and test whether a grid path enters an area. LevelGridTests reuses
 * Box on a world that its constructor and Dispose reset, so a grid and its walls can be checked
 * without a game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using TorvoLor.Adventure;
using TorvoLor.Framework;
using TorvoLor.StoryCrafter;
using Kind = TorvoLor.StoryCrafter.StoryItem.StoryItemType;

namespace Tests {
	/// <summary>
	/// Walking, using, talking, picking up, the inventory and travel, played from the game's
	/// start; then the path, focus, use and item rules they rest on.
	/// </summary>
	public class ActorsTests : GameTest {
		/// <summary>
		/// The Shown() text after arriving through the forest connection; the travel tests compare
		/// against it, so a change to the forest's entry point changes every one of them.
		/// </summary>
		const string InTheForest = "level Forest, state Running, player at (-7.0, 0.0)";

		static GameObject Find(string name) {
			return GameObject.Find(name);
		}

		/// <summary>
		/// Searches for the Player tag on each read rather than caching the object, so it still
		/// finds the player after a level load builds a new one; the Vector2 conversion drops z.
		/// </summary>
		static Vector2 player {
			get { return GameObject.FindGameObjectWithTag("Player").transform.position; }
		}

		static AdventureInventory inventory {
			get { return game.inventory; }
		}

		/// <summary>
		/// Matches the item's asset name, not its display name, which is what Names() reports.
		/// </summary>
		static AdventureItem Item(string name) {
			return inventory.GetDatabase().Find(item => item.name == name);
		}

		/// <summary>
		/// Display names of the held items in inventory order; the tests compare them as whole
		/// arrays, so order matters.
		/// </summary>
		static List<string> Names() {
			return inventory.GetItemList().ConvertAll(item => item.displayName);
		}

		/// <summary>
		/// Read from the village's forest exit, so it only works while the village is the loaded
		/// level.
		/// </summary>
		static LevelConnection toForest {
			get { return Find("ExitToForest").GetComponent<LevelExit>().outgoingConnection; }
		}

		/// <summary>Waits until a dialogue line takes clicks, then plays each line.</summary>
		static void Say(params string[] lines) {
			// The wait comes before each command, so three lines spend 1.5 s of game time, and a
			// click never lands before its line accepts it.
			foreach (string line in lines) {
				Play("wait 0.5", line);
			}
		}

		/// <summary>Through the level exits: each loads its connection's level with the player at the entry.</summary>
		static void ToTheForestAndBack() {
			// The eight seconds must cover both the walk to the exit and the level load before
			// Shown() is read.
			Play("click 9.5 0", "wait 8");
			Assert.Contains(InTheForest, Shown());
			// The forest's exit leads back to the village entry at (7, 0), not to the start point
			// of a new game.
			Play("click -9.5 0", "wait 3");
			Assert.Contains("level Village, state Running, player at (7.0, 0.0)", Shown());
		}

		/// <summary>A story of the items in a row after a start item.</summary>
		static Sequence Story(params StoryItem[] items) {
			// Ids follow position: the start item is 0 and points at 1, item i gets id i + 1 and
			// points at i + 2, and the last gets next -1. For two items the chain is 0 → 1 → 2 →
			// end. The passed items are overwritten, so one item can't be used in two stories.
			Sequence sequence = ScriptableObject.CreateInstance<Sequence>();
			sequence.items.Add(new StoryItem { id = 0, type = Kind.Start, next = 1, connections = new int[0] });
			for (int i = 0; i < items.Length; i++) {
				items[i].id = i + 1;
				items[i].next = i + 1 < items.Length ? i + 2 : -1;
				items[i].connections = new int[0];
				sequence.items.Add(items[i]);
			}
			return sequence;
		}

		/// <summary>
		/// The action name picks the custom action; key and content carry its arguments, such as an
		/// actor name and a target, or empty strings where the action needs none.
		/// </summary>
		static StoryItem Custom(string action, string key, string content, UnityEngine.Object asset) {
			return new StoryItem { type = Kind.Custom, actionName = action, key = key, content = content, asset = asset };
		}

		/// <summary>
		/// True when any waypoint of the grid's path lies inside the area. A path that detours
		/// around a blocked cell returns false, so the pickup and obstacle tests use it to see
		/// whether the cells of the area are walkable.
		/// </summary>
		static bool Crosses(LevelGrid grid, Vector2 from, Vector2 to, Bounds area) {
			var path = new Vector2Path();
			grid.GetPath(from, to, path);
			return path.Exists(point => area.Contains(point));
		}

		/// <summary>
		/// An obstacle the grid can see: a box collider on the Obstacle layer, centred at (x, y).
		/// It is internal so LevelGridTests can build walls with it too.
		/// </summary>
		internal static GameObject Box(string name, float x, float y, float width, float height) {
			var box = new GameObject(name);
			box.transform.position = new Vector3(x, y, 0);
			box.layer = LayerMask.NameToLayer("Obstacle");
			box.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
			return box;
		}

		// Click on the ground

		[Fact]
		public void ClickOnTheGround_WalksAroundTheRockWithWalkThenIdle() {
			NewGame();
			Bounds rock = Find("Rock").GetComponent<Collider2D>().bounds;
			Animator animator = Find("PlayerDisplay").GetComponent<Animator>();
			// The rock lies between the start and (4, 0). Sixty checks of 0.1 s each confirm that
			// the player never enters its bounds on the way.
			Play("click 4 0", "wait 0.1");
			Assert.Equal("walk", animator.lastTrigger);
			for (int i = 0; i < 60; i++) {
				Play("wait 0.1");
				Assert.False(rock.Contains(player), "in the rock at " + player);
			}
			// After 6.1 s the player must be within half a unit of the click, with the animator
			// back at idle.
			Assert.InRange(Vector2.Distance(player, new Vector2(4, 0)), 0f, 0.5f);
			Assert.Equal("idle", animator.lastTrigger);
		}

		[Fact]
		public void Keyboard_MovesThePlayerDirectly() {
			NewGame();
			// HorizontalKeys marks the keyboard as the source and Horizontal moves the player.
			// From the entry at x = -6, half a second of input must leave x between -4.5 and -4.3.
			Play("axis HorizontalKeys 1", "axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "axis HorizontalKeys 0");
			Assert.Equal(InputScheme.Keyboard, game.inputController.inputScheme);
			Assert.InRange(player.x, -4.5f, -4.3f);
		}

		[Fact]
		public void InvisibleActor_IsPlacedAtTheClickAtOnce() {
			// This test skips NewGame: it registers a level of its own with a camera and an
			// invisible player, and a connection named Cave builds that level on load.
			Engine.RegisterLevel("Cave", () => {
				var camera = new GameObject("Main Camera");
				camera.tag = "MainCamera";
				camera.AddComponent<Camera>();
				var hero = new GameObject("MainCharacter");
				hero.tag = "Player";
				hero.AddComponent<Actor>();
				hero.AddComponent<InvisibleActor>().displayObject = new GameObject("HeroDisplay");
			});
			var cave = ScriptableObject.CreateInstance<LevelConnection>();
			cave.levelName = "Cave";
			game.Load(cave);
			// An invisible actor does not walk; one click must put it at (3, 2) within 0.01.
			Play("wait 1", "click 3 2");
			Assert.InRange(Vector2.Distance(player, new Vector2(3, 2)), 0f, 0.01f);
		}

		// Click a usable

		[Fact]
		public void ClickOnAUsable_WalksToItsPivotAndUsesItOnArrivalOrAtOnceWhenNear() {
			NewGame();
			Vector2 pivot = Find("Captain").GetComponentInChildren<ActionPivot>().position;
			// After 0.3 s the player is still on the way, so no dialogue has started yet.
			Play("click -3 3", "wait 0.3");
			Assert.Equal(GameState.Running, game.state);
			Play("wait 2");
			Assert.Contains("Ahoy! Who goes there?", Shown());
			Assert.InRange(Vector2.Distance(player, pivot), 0f, 1.1f);
			// The captain's dialogue runs through a line, the first answer and a closing line; the
			// closing click returns the game to Running.
			Say("click 0 0", "ui Choice1", "click 0 0");
			Assert.Equal(GameState.Running, game.state);
			// Standing at the pivot now, the click starts the sequence in the same frame, with no
			// walk first.
			Play("click -3 3");
			Assert.Equal(GameState.Sequence, game.state);
		}

		[Fact]
		public void UseButton_UsesTheUsableInReachAndShowsItsFocus() {
			NewGame();
			SpriteRenderer focus = Find("Captain").GetComponentInChildren<FadeInFadeOutSprites>().GetComponentInChildren<SpriteRenderer>();
			// A ground click near the captain brings him into reach but leaves his focus hidden;
			// the keyboard key that follows switches the scheme and shows it.
			Play("click -3 1.6", "wait 2");
			Assert.False(focus.enabled);
			Play("axis HorizontalKeys 1", "axis HorizontalKeys 0");
			Assert.True(focus.enabled);
			Play("button Use");
			Assert.Contains("Ahoy! Who goes there?", Shown());
		}

		// AdventureObject

		[Fact]
		public void AdventureObject_UseRunsTheActionOfItsState() {
			NewGame();
			// The crate's first state runs a story that ends with the hook and sets the story
			// value Crate to 1, after which a click runs the action of the next state.
			Play("click -5 -3", "wait 2");
			Assert.Contains("Let's see what's inside.", Shown());
			Say("click 0 0");
			Play("wait 1.5");
			Assert.Contains("A hook!", Shown());
			Say("click 0 0");
			Assert.Equal(1, game.storyPlayer.GetIntValue("Crate"));
			Play("click -5 -3");
			Assert.Contains("The crate is empty.", Shown());
		}

		[Fact]
		public void AdventureObject_TakesItsItemAndAnswersOthersWithTheWrongItemDialogue() {
			NewGame();
			// Both items are added before the trip so they can be selected in the forest. "ui
			// Shell" selects the item before the object at (4, 2) is clicked.
			inventory.Add(Item("Shell"));
			inventory.Add(Item("GrapplingHook"));
			Play("click 9.5 0", "wait 8", "ui Shell", "click 4 2", "wait 5");
			Assert.Contains("That won't reach the branch.", Shown());
			Say("click 0 0");
			Play("ui GrapplingHook", "click 4 2");
			Assert.Contains("The hook catches a branch and a key falls down.", Shown());
			// The grappling hook is taken, leaving Rope and Shell.
			Assert.Equal(new[] { "Rope", "Shell" }, Names());
		}

		// StoryActor

		[Fact]
		public void StoryActor_TalksAsTheSpokenToActorAndPlaysTheItemsSequence() {
			NewGame();
			StoryObject captain = Find("Captain").GetComponent<StoryActor>().actor;
			Play("click -3 3", "wait 2");
			Assert.Same(captain, SequencePlayer.spokenToActor);
			Assert.Contains("PortraitText \"Captain\"", Shown());
			Say("click 0 0", "ui Choice1");
			Assert.Contains("Then off with you!", Shown());
			Say("click 0 0");
			// Using the Rope on the captain picks the wrong-item line, which names the item.
			Play("ui Rope", "click -3 3");
			Assert.Contains("What would I want with a Rope?", Shown());
			Say("click 0 0");
			// A value stored under the actor's unique id must survive leaving and re-entering the
			// village.
			game.storyPlayer.SetIntValue(captain.uniqueId, 5);
			ToTheForestAndBack();
			Assert.Equal(5, game.storyPlayer.GetIntValue(captain.uniqueId));
		}

		// Pick up

		[Fact]
		public void Pickup_TakesTheShellFreesItsCellAndStaysGone() {
			NewGame();
			// The two points lie left and right of the shell's cell at (3, -3). While the shell is
			// there, no path enters that cell. Once it is picked up, the cell is walkable, and it
			// stays walkable after a reload.
			Vector2 from = new Vector2(1.75f, -3.25f), to = new Vector2(4.25f, -3.25f);
			var shell = new Bounds(new Vector3(3, -3, 0), new Vector3(1, 1, 0));
			Assert.False(Crosses(game.levelGrid, from, to, shell));
			Play("click 3 -3", "wait 5");
			Assert.Contains("A pretty shell.", Shown());
			Assert.Equal(new[] { "Rope", "Shell" }, Names());
			Assert.True(Crosses(game.levelGrid, from, to, shell));
			Say("click 0 0");
			ToTheForestAndBack();
			Assert.Null(Find("ShellOnTheBeach"));
			Assert.True(Crosses(game.levelGrid, from, to, shell));
		}

		[Fact]
		public void DynamicObstacle_EnableAndDisableUpdateTheGrid() {
			NewGame();
			Vector2 from = new Vector2(-4.25f, -0.75f), to = new Vector2(-1.75f, -0.75f);
			var area = new Bounds(new Vector3(-3, -1, 0), new Vector3(1, 1, 0));
			// The grid is read before the gate is there.
			Assert.True(Crosses(game.levelGrid, from, to, area));
			DynamicObstacle gate = null;
			// The gate is created inside Engine.Build, as the other tests do when they add objects
			// to a running level.
			Engine.Build(() => gate = Box("Gate", -3, -1, 1, 1).AddComponent<DynamicObstacle>());
			gate.EnableObstacle();
			Assert.False(Crosses(game.levelGrid, from, to, area));
			gate.DisableObstacle();
			Assert.True(Crosses(game.levelGrid, from, to, area));
			// Switched on while its collider is off, it blocks the area again.
			gate.EnableObstacle();
			Assert.False(Crosses(game.levelGrid, from, to, area));
		}

		[Fact]
		public void DisabledOnStateAndOnlyActiveOnState_FollowTheObjectsStoryValue() {
			// Lamp and Ghost get story value 1, while Torch and Spirit get none. Find sees Torch
			// and Ghost but not Lamp or Spirit. So DisabledOnState drops the object whose value
			// equals its state, and OnlyActiveOnState drops the one whose value differs.
			NewGame();
			game.storyPlayer.SetIntValue("Lamp", 1);
			game.storyPlayer.SetIntValue("Ghost", 1);
			Engine.Build(() => {
				new GameObject("Lamp").AddComponent<DisabledOnState>().state = 1;
				new GameObject("Torch").AddComponent<DisabledOnState>().state = 1;
				new GameObject("Ghost").AddComponent<OnlyActiveOnState>().state = 1;
				new GameObject("Spirit").AddComponent<OnlyActiveOnState>().state = 1;
			});
			Play("wait 0.1");
			Assert.Null(Find("Lamp"));
			Assert.NotNull(Find("Torch"));
			Assert.NotNull(Find("Ghost"));
			Assert.Null(Find("Spirit"));
		}

		// Inventory

		[Fact]
		public void Inventory_AddAndRemove_AnimateTheBagAndPlaySounds() {
			NewGame();
			Animator bag = Find("ItemChange").GetComponent<Animator>();
			List<AudioClip> sounds = game.GetComponent<AudioSource>().played;
			int before = sounds.Count;
			// Both changes happen in one frame, yet the bag shows GetItem after 0.1 s and
			// RemoveItem only by 0.7 s.
			inventory.Add(Item("Shell"));
			inventory.Remove(Item("Shell"));
			Play("wait 0.1");
			Assert.Equal("GetItem", bag.lastTrigger);
			Play("wait 0.6");
			Assert.Equal("RemoveItem", bag.lastTrigger);
			// Only clips played after the count taken in 'before' are compared, so sounds from
			// starting the game don't count.
			Assert.Equal(new[] { "GotItemSound", "RemovedItemSound" }, sounds.GetRange(before, sounds.Count - before).ConvertAll(clip => clip.name));
		}

		[Fact]
		public void Inventory_OpensShutsAndSteps() {
			NewGame();
			inventory.Add(Item("Shell"));
			inventory.Add(Item("Hook"));
			// The Inventory button opens the inventory and the Bag UI element shuts it.
			Play("button Inventory", "wait 0.3");
			Assert.Contains("inventory open", Shown());
			Play("ui Bag", "wait 0.3");
			Assert.Contains("inventory shut", Shown());
			// Stepping back from the first item wraps round to the last.
			Play("axis HorizontalKeys 1", "axis HorizontalKeys 0", "button Inventory", "wait 0.3", "axis HorizontalKeys -1", "axis HorizontalKeys 0");
			Assert.Same(Item("Hook"), inventory.selectedItem);
		}

		[Fact]
		public void Inventory_ClickSelectsAndDeselects() {
			NewGame();
			// Clicking the selected item again clears the selection.
			Play("ui Rope");
			Assert.Contains("selected Rope", Shown());
			Play("ui Rope");
			Assert.Null(inventory.selectedItem);
		}

		[Fact]
		public void Inventory_DroppingAnItemOnAUsableUsesItThere() {
			NewGame();
			inventory.Add(Item("Shell"));
			// Dragging the shell onto the object at (4, 2) gives the same wrong-item line as
			// selecting it and clicking.
			Play("click 9.5 0", "wait 8", "drag Shell 4 2", "wait 5");
			Assert.Contains("That won't reach the branch.", Shown());
		}

		// Travel

		[Fact]
		public void Teleport_UsedLoadsTheConnectionsLevel() {
			NewGame();
			// A door built by hand. It has an action pivot, a trigger child on the Input layer
			// with ActionTouchable so a click reaches it, and a Teleport listed as its
			// AdventureObject's action for its state.
			Engine.Build(() => {
				var door = new GameObject("Door");
				door.transform.position = new Vector3(-4, -1, 0);
				door.AddComponent<ActionPivot>();
				var touch = new GameObject("DoorTouch");
				touch.transform.SetParent(door.transform);
				touch.transform.position = door.transform.position;
				touch.layer = LayerMask.NameToLayer("Input");
				touch.AddComponent<BoxCollider2D>().isTrigger = true;
				touch.AddComponent<ActionTouchable>();
				var teleport = door.AddComponent<Teleport>();
				// toForest is read here while the village is still loaded.
				teleport.levelConnection = toForest;
				door.AddComponent<AdventureObject>().actionsForStates.Add(teleport);
			});
			Play("click -4 -1", "wait 2");
			Assert.Contains(InTheForest, Shown());
		}

		[Fact]
		public void TeleportAction_LoadsTheConnectionsLevel() {
			NewGame();
			game.sequencePlayer.Play(Story(Custom("TeleportAction", "", "", toForest)));
			Play("wait 1");
			Assert.Contains(InTheForest, Shown());
		}

		[Fact]
		public void WalkAction_WalksTheActorToTheTargetBeforeTheStoryGoesOn() {
			NewGame();
			var text = new StoryItem { type = Kind.Text, asset = game.mainSpeaker, content = "Here I am." };
			// WalkAction sends MainCharacter to the Crate. The text item after it has to wait for
			// the arrival, so it is not shown after 0.5 s but is by 2.5 s, with the player at (-5,
			// -3).
			game.sequencePlayer.Play(Story(Custom("WalkAction", "MainCharacter", "Crate", null), text));
			Play("wait 0.5");
			Assert.DoesNotContain("Here I am.", Shown());
			Play("wait 2");
			Assert.InRange(Vector2.Distance(player, new Vector2(-5, -3)), 0f, 0.01f);
			Assert.Contains("Here I am.", Shown());
		}

		[Fact]
		public void DestroyAction_FadesAnAnimatedActorOutAfterItFadedIn() {
			NewGame();
			AdventureAnimationController sailor = null;
			Engine.Build(() => {
				// The sprite sits on a display child of the actor, because the fades change the
				// alpha of that renderer's material.
				var root = new GameObject("Sailor");
				var display = new GameObject("SailorDisplay");
				display.transform.SetParent(root.transform);
				display.AddComponent<SpriteRenderer>();
				root.AddComponent<Actor>().displayObject = display;
				sailor = root.AddComponent<AdventureAnimationController>();
			});
			Material material = Find("SailorDisplay").GetComponent<SpriteRenderer>().material;
			// The fade-in reaches full alpha within 1.2 s. The destroy then fades out, passing
			// through mid alpha at 0.7 s, and the object is gone by 2.2 s.
			sailor.FadeIn();
			Play("wait 1.2");
			Assert.Equal(1f, material.color.a);
			game.sequencePlayer.Play(Story(Custom("DestroyAction", "Sailor", "", null)));
			Play("wait 0.7");
			Assert.InRange(material.color.a, 0.1f, 0.9f);
			Play("wait 1.5");
			Assert.Null(Find("Sailor"));
		}

		[Fact]
		public void MainCharacterAndCameraAction_AimTheCamera() {
			NewGame();
			Transform camera = Camera.main.transform;
			Assert.Same(Find("CameraFocus").transform, camera.GetComponent<CameraSmoothFollow2D>().target);
			Play("wait 1");
			Assert.InRange(Vector2.Distance(camera.position, player), 0f, 0.1f);
			game.sequencePlayer.Play(Story(Custom("CameraAction", "Object", "Captain", null)));
			Play("wait 2");
			// CameraAction with Object and Captain moves the camera to the captain at (-3, 3), and
			// z stays at -10.
			Assert.InRange(Vector2.Distance(camera.position, new Vector2(-3, 3)), 0f, 0.1f);
			Assert.Equal(-10f, camera.position.z);
		}

		[Fact]
		public void ScaleObjectAtY_ScalesByTheMarkers() {
			NewGame();
			Transform hero = GameObject.FindGameObjectWithTag("Player").transform;
			Engine.Build(() => {
				// Markers at y = 4 with scale 0.5 and at y = -4 with scale 1. The hero at y = 0
				// sits half way, which gives 0.75.
				foreach (float y in new[] { 4f, -4f }) {
					var marker = new GameObject("Marker");
					marker.tag = "ScaleMarker";
					marker.transform.position = new Vector3(0, y, 0);
					marker.transform.localScale = Vector3.one * (y < 0 ? 1f : 0.5f);
				}
				new GameObject("ScaleMarkers").AddComponent<ScaleMarkersFrontToBack>();
				hero.gameObject.AddComponent<ScaleObjectAtY>();
			});
			Play("wait 0.1");
			Assert.Equal(0.75f, hero.localScale.y, 3);
			Play("click -6 -4", "wait 2");
			Assert.True(hero.position.y < -3);
			// Below y = -3 the scale is the lerp from 1 at y = -4 to 0.5 at y = 4. At y = -3.5, t
			// = 0.0625, which gives 0.969.
			Assert.Equal(Mathf.Lerp(1f, 0.5f, (hero.position.y + 4) / 8), hero.localScale.y, 3);
		}

		// The rules

		[Fact]
		public void UsableList_TheNearestIsCurrent() {
			NewGame();
			Usable captain = Find("Captain").GetComponent<StoryActor>();
			Usable crate = Find("Crate").GetComponent<AdventureObject>();
			var list = new UsableList();
			list.Add(crate);
			list.Add(captain);
			// SortByNearest makes the nearest usable current: from (-5, -2) that is the crate, and
			// from (-3, 2) the captain.
			list.SortByNearest(new Vector2(-5, -2));
			Assert.Same(crate, list.current);
			Assert.Same(crate, list.GetUsable());
			list.SortByNearest(new Vector2(-3, 2));
			Assert.Same(captain, list.current);
			// With the captain disabled, GetUsable passes over him and returns the crate.
			captain.Disable();
			Assert.Same(crate, list.GetUsable());
		}

		[Fact]
		public void UseOnArrival_HappensOnceAndAGroundClickOnTheWayCancelsIt() {
			NewGame();
			// A ground click 0.2 s into the walk to the captain cancels the use, so the game is
			// still Running after he is reached.
			Play("click -3 3", "wait 0.2", "click -3 1.6", "wait 2");
			Assert.Equal(GameState.Running, game.state);
			// Walking away and back with a click on him uses him once, which starts the sequence.
			Play("click -6 0", "wait 2", "click -3 3", "wait 2");
			Assert.Equal(GameState.Sequence, game.state);
			Say("click 0 0", "ui Choice1", "click 0 0");
			// Another body entering the pivot brings the captain into reach again.
			Engine.Build(() => {
				var parrot = new GameObject("Parrot");
				parrot.transform.position = new Vector3(-3, 2, 0);
				parrot.AddComponent<Rigidbody2D>();
				parrot.AddComponent<CircleCollider2D>();
			});
			Play("wait 0.5");
			// That entry must not replay the finished use, so the game stays Running.
			Assert.Equal(GameState.Running, game.state);
		}

		[Fact]
		public void Combination_WorksBothWaysRoundAndOnlyForAMatchingPair() {
			NewGame();
			inventory.Add(Item("Shell"));
			inventory.Add(Item("Hook"));
			// Shell and Hook make no pair: the list is unchanged, and the second click just makes
			// Hook the selection.
			Play("ui Shell", "ui Hook");
			Assert.Equal(new[] { "Rope", "Shell", "Hook" }, Names());
			Assert.Same(Item("Hook"), inventory.selectedItem);
			// With Hook selected, clicking Rope combines the two into GrapplingHook and removes
			// both parts.
			Play("ui Rope");
			Assert.Equal(new[] { "Shell", "GrapplingHook" }, Names());
		}

		[Fact]
		public void UniqueItems_AreHeldOnceOthersAsOftenAsGiven() {
			NewGame();
			AdventureItem coin = ScriptableObject.CreateInstance<AdventureItem>();
			coin.displayName = "Coin";
			coin.unique = false;
			// Rope is already held and unique, so it is refused with a message, while the
			// non-unique coin is added twice.
			inventory.Add(Item("Rope"));
			inventory.Add(coin);
			inventory.Add(coin);
			Assert.Equal(new[] { "Rope", "Coin", "Coin" }, Names());
			Assert.Contains("Rope cannot be added", Shown());
		}
	}

	/// <summary>
	/// The path rules on a grid of its own: no game needed.
	/// </summary>
	public class LevelGridTests : IDisposable {
		/// <summary>
		/// Each test starts from an empty world and leaves one behind, because the engine world is
		/// static and shared.
		/// </summary>
		public LevelGridTests() {
			Engine.Reset();
		}

		public void Dispose() {
			Engine.Reset();
		}

		[Fact]
		public void LevelGrid_PathsGoAroundWallsAndNeverIntoThem() {
			LevelGrid grid = new GameObject("Grid").AddComponent<LevelGrid>();
			Bounds wall = ActorsTests.Box("Wall", 0, 0, 1, 6).GetComponent<Collider2D>().bounds;
			// A closed ring around (6, 3)
			ActorsTests.Box("Top", 6, 4.25f, 3, 0.5f);
			ActorsTests.Box("Bottom", 6, 1.75f, 3, 0.5f);
			ActorsTests.Box("Left", 4.75f, 3, 0.5f, 3);
			ActorsTests.Box("Right", 7.25f, 3, 0.5f, 3);
			var path = new Vector2Path();

			// The wall at x = 0 is 1 wide and runs from y = -3 to 3, so the path to (3, 0) must go
			// around it. Waypoints less than 1.1 apart show that it steps cell by cell.
			grid.GetPath(new Vector2(-3, 0), new Vector2(3, 0), path);
			Assert.Equal(new Vector2(3, 0), path[path.Count - 1]);
			for (int i = 0; i < path.Count; i++) {
				Assert.False(wall.Contains(path[i]), "waypoint in the wall: " + path[i]);
				Assert.True(i == 0 || Vector2.Distance(path[i - 1], path[i]) < 1.1f, "a jump to " + path[i]);
			}

			// A target inside the wall gives a path that ends at a free point within 0.8 of it.
			grid.GetPath(new Vector2(-3, 0), new Vector2(0, 0), path);
			Vector2 end = path[path.Count - 1];
			Assert.False(wall.Contains(end));
			Assert.InRange(Vector2.Distance(end, Vector2.zero), 0f, 0.8f);

			// The ring shuts off (6, 3), so the path ends at a reachable point outside the ring,
			// 1.7 to 1.8 away.
			grid.GetPath(new Vector2(-3, 0), new Vector2(6, 3), path);
			Assert.NotEmpty(path);
			Assert.InRange(Vector2.Distance(path[path.Count - 1], new Vector2(6, 3)), 1.7f, 1.8f);
		}
	}
}
