namespace TorvoLor.Adventure
{
	using UnityEngine;
	using System.Collections;
	using TorvoLor.Core;
	using TorvoLor.Framework;

	public class AdventureInputController : MonoBehaviour, IInputController
	{
		/// <summary>
		/// The current input scheme the player is using.
		/// </summary>
		[SerializeField] private InputScheme _inputScheme;
		
		/// <summary>
		/// The actor controlled by this input.
		/// </summary>
		public Actor actor;
		
		/// <summary>
		/// Is this the invisible actor?
		/// </summary>
		private InvisibleActor _invisibleActor;
		
		/// <summary>
		/// The usable the player has current focus on.
		/// </summary>
		private UsableBase _targetUsable;

		/// <summary>
		/// The item to use on the target usable, if any.
		/// </summary>
		private AdventureItem _useWithItem;
		
		/// <summary>
		/// The usable currently under the player's mouse cursor.
		/// </summary>
		private UsableBase _targetUnderPointer;
		
		/// <summary>
		/// The usables within reach of the actor, sorted by distance.
		/// </summary>
		private UsableList _focusList = new UsableList();
		
		/// <summary>
		/// A reference to the player's inventory.
		/// </summary>
		private AdventureInventory _inventory;
		
		/// <summary>
		/// Occurs when the input scheme changes.
		/// </summary>
		public event System.Action<InputScheme> inputSchemeChanged;
		
		public InputScheme inputScheme
		{
			get { return _inputScheme; }
		}
		
		/// <summary>
		/// The usable the mouse cursor or finger is currently over.
		/// </summary>
		private UsableBase targetUnderPointer
		{
			// Only a change of target is acted on, so assigning the same usable every frame does
			// not call Focus again.
			get { return _targetUnderPointer; }
			// The old target is defocused before the new one is focused, so at most one usable
			// under the pointer shows focus at a time.
			set
			{
				// If this is a new target.
				if (_targetUnderPointer != value)
				{
					if (_targetUnderPointer != null)
					{
						_targetUnderPointer.DeFocus();
					}
					
					_targetUnderPointer = value;
					
					if (_targetUnderPointer != null)
					{
						_targetUnderPointer.Focus();
					}
				}
			}
		}
		
		public bool anyUserAction
		{
			get
			{
				// A click on a usable counts as an interaction with that usable, not as a general
				// user action.
				if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
				{
					if (!_targetUnderPointer)
					{
						return true;
					}
					return false;
				}
				
				if (Input.anyKeyDown || (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.action1WasPressed))
				{
					return true;
				}
				
				return false;
			}
		}
		
		/// <summary>
		/// Get the use button state. This is either the Use button or the gamepad's first action button.
		/// </summary>
		private bool _useButtonWasPressed
		{
			get
			{
				return (Input.GetButtonDown("Use") || (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.action1WasPressed));
			}
		}
		
		/// <summary>
		/// Was the escape button pressed?
		/// </summary>
		public bool escapeButtonWasPressed
		{
			get
			{
				return Input.GetKeyDown(KeyCode.Escape);
			}
		}

		/// <summary>
		/// Usables report entering and leaving the actor's reach through these static hooks, so
		/// they must be set before any usable registers.
		/// </summary>
		private void Awake ()
		{
			UsableBase.AddToStandardFocusList = AddFocusObject;
			UsableBase.RemoveFromStandardFocusList = RemoveFocusObject;
			FindActor();
		}
		
		/// <summary>
		/// The inventory and level grid come from AdventureGame, so they are read here rather than
		/// in Awake.
		/// </summary>
		private void Start()
		{
			_inventory = AdventureGame.Instance.inventory;

			if (actor != null)
			{
				actor.target.SetPathField(AdventureGame.Instance.levelGrid);
			}

			StartCoroutine(UpdateFocusList());

			// Sets the starting scheme: touch on mobile, gamepad if the application uses one
			// (except on the Linux player), otherwise mouse.
			if (Application.isMobilePlatform)
			{
				SetInputScheme(InputScheme.Touch);
			}
			else if (BaseGameController.Instance.applicationInfo.usesGamepad && Application.platform != RuntimePlatform.LinuxPlayer)
			{
				SetInputScheme(InputScheme.Gamepad);
			}
			else
			{
				SetInputScheme(InputScheme.Mouse);
			}
		}

		/// <summary>
		/// Usables from the previous level are dropped, and the Player-tagged actor is looked up
		/// again in the new scene.
		/// </summary>
		private void OnLevelWasLoaded(int levelIndex)
		{
			FindActor();
			_focusList.Clear();
		}
		
		/// <summary>
		/// Scheme detection, special keys and focus display run before the game state check, so
		/// quick save, quick load and the font toggle also work outside the Running state.
		/// </summary>
		private void Update ()
		{
			CheckInputScheme();
			HandleSpecialKeys();
			CheckFocusList();
			
			if (AdventureGame.Instance.state != GameState.Running)
			{
				return;
			}
			
			HandleInventoryButton();

			switch (_inputScheme)
			{
				case InputScheme.Mouse:
					HandleMouseInput();
					break;
				case InputScheme.Touch:
					HandleTouchInput();
					break;
				case InputScheme.Keyboard:
					HandleKeyboardInput();
					break;
				case InputScheme.Gamepad:
					HandleGamepadInput();
					break;
			}
		}
		
		/// <summary>
		/// Gets whether any key or button has been pressed.
		/// </summary>
		public static bool anyKeyDown
		{
			get
			{
				return Input.anyKeyDown || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetButtonDown("Use") || (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.anyButton);
			}
		}
		
		/// <summary>
		/// Add a usable to the focus list.
		/// </summary>
		public void AddFocusObject(UsableBase focusObject)
		{
			// actor.position2D is read here, so an actor must exist before any usable registers.
			if (focusObject == null) { return; }
			
			_focusList.Add(focusObject);
			_focusList.SortByNearest(actor.position2D);
			
			// A usable entering reach while it is the pending target completes a walk-to-and-use:
			// the action fires once the actor arrives.
			if (_targetUsable == focusObject)
			{
				InteractWithTarget();
			}
		}
		
		public void RemoveFocusObject(UsableBase focusObject)
		{
			if (_focusList.Contains(focusObject))
			{
				_focusList.Remove(focusObject);
			}
		}
		
		/// <summary>
		/// Handles input when dragging an item in the inventory to click on a usable in the scene.
		/// </summary>
		public void DropItemOnScene(AdventureItem item)
		{
			// If nothing under the pointer accepts the dropped item, any pending walk-to-use is
			// cancelled.
			IUsableWithItem usableWithItem = GetUsableWithItemAtTarget(item);

			if (usableWithItem != null)
			{
				// Can use the item with the object.
				CheckForUsable(usableWithItem as UsableBase);
			}
			else
			{
				CancelActions();
			}
		}
		
		/// <summary>
		/// Sets the focus list enabled to the objects within range for keyboard and gamepad based on the game state.
		/// </summary>
		private void CheckFocusList()
		{
			// Range highlights are shown only for keyboard and gamepad in the Running state; in
			// other states and schemes they are hidden.
			if (AdventureGame.Instance.state == GameState.Running && (inputScheme == InputScheme.Keyboard || inputScheme == InputScheme.Gamepad))
			{
				_focusList.showFocus = true;
			}
			else
			{
				_focusList.showFocus = false;
			}
			
			// This runs every frame, so the pointer target is refocused or defocused each frame
			// whenever the state or scheme changes.
			if (AdventureGame.Instance.state == GameState.Running && inputScheme == InputScheme.Mouse)
			{
				if (_targetUnderPointer != null) { _targetUnderPointer.Focus(); }
			}
			else
			{
				if (_targetUnderPointer != null) { _targetUnderPointer.DeFocus(); }
			}
		}
		
		private void HandleTouchInput()
		{
			HandlePointerInput();
		}
		
		private void HandleMouseInput()
		{
			HandlePointerInput();
		}

		/// <summary>
		/// Handles the pointer input for touch and mouse.
		/// </summary>
		private void HandlePointerInput()
		{
			// If the mouse is hovering over an area of the UI, don't handle anything
			if (BaseUIManager.Instance.pointerIsOverUI)
			{
				targetUnderPointer = null;
				return;
			}
			
			// Hover focus is updated even on frames with no click, so highlighting follows the
			// pointer.
			CheckForPointerFocus();		// We configure this before any input detection since we rely on click pressed here.
			
			// Only detect click down, not hold or double click.
			if (!Input.GetMouseButtonDown(0) || actor == null)
			{
				return;
			}
			
			// We use an item from the inventory.
			if (_inventory.selectedItem != null)
			{
				// Set the target for what we're using the item on.
				IUsableWithItem usableWithItem = GetUsableWithItemAtTarget(_inventory.selectedItem);
				CheckForUsable(usableWithItem as UsableBase);
				_inventory.Deselect();
			}
			else
			{
				// We were using a standard usable.
				CheckForUsable(GetUsableAtTarget());
			}
		}
		
		/// <summary>
		/// Handles the keyboard input.
		/// </summary>
		private void HandleKeyboardInput()
		{
			// While the inventory is open, keyboard input only applies the selected item, and the
			// actor does not move.
			if (_inventory.isOpen)
			{
				CheckUseItemOnScene();
				return;
			}
			
			CheckUsingScene();
			UpdateDirectMovement();
		}
		
		/// <summary>
		/// Handles the gamepad input.
		/// </summary>
		private void HandleGamepadInput()
		{
			// Unlike keyboard, the gamepad can still move the actor while the inventory is open.
			if (_inventory.isOpen)
			{
				CheckUseItemOnScene();
				HandleGamepadInventoryKeys();
			}
			else
			{
				CheckUsingScene();
			}
			
			UpdateDirectMovement();
		}
		
		/// <summary>
		/// Handle the gamepad inventory keys such as L, R, and RT or LT to manage the inventory on console.
		/// </summary>
		private void HandleGamepadInventoryKeys()
		{
			if (BaseGameController.Instance.gamepadInput == null)
			{
				return;
			}
			
			if (BaseGameController.Instance.gamepadInput.leftBumperWasPressed || BaseGameController.Instance.gamepadInput.leftTriggerWasPressed || BaseGameController.Instance.gamepadInput.dpadLeftWasPressed)
			{
				_inventory.Previous();
			}
			
			if (BaseGameController.Instance.gamepadInput.rightBumperWasPressed || BaseGameController.Instance.gamepadInput.rightTriggerWasPressed || BaseGameController.Instance.gamepadInput.dpadRightWasPressed)
			{
				_inventory.Next();
			}
		}

		private void CheckUsingScene()
		{
			// Only the usable returned by GetUsable on the distance-sorted focus list is used.
			if (_useButtonWasPressed && _focusList.hasObjects)
			{
				Usable closestSelection = _focusList.GetUsable();
				
				if (closestSelection != null)
				{
					closestSelection.Use();
				}
			}
		}
		
		/// <summary>
		/// Wait for the user to click the Use button on a particular usable to link to the selected item in the inventory, and then use that usable.
		/// </summary>
		private void CheckUseItemOnScene()
		{
			if (_useButtonWasPressed && _inventory.selectedItem != null)
			{
				IUsableWithItem usableWithItem = _focusList.GetUsableWithItem(_inventory.selectedItem);

				if (usableWithItem != null)
				{
					// The inventory shuts before the item is used: the use starts a dialogue, and
					// Toggle does nothing once the game is no longer running.
					AdventureItem itemUsedOnScene = _inventory.selectedItem;
					AdventureGame.Instance.baseNavigationInput.Remove(_inventory);
					_inventory.Toggle();
					usableWithItem.UseWithItem(itemUsedOnScene);
				}
			}
		}
		
		/// <summary>
		/// Check for a few special keys used for the game.
		/// </summary>
		private void HandleSpecialKeys()
		{
			if (Input.GetKeyDown(KeyCode.F11))
			{
				// Toggles the big font for the game UI.
				BaseUIManager.useBigFont = !BaseUIManager.useBigFont;
			}
			
			if (Input.GetButtonDown("QuickSave"))
			{
				AdventureGame.Instance.saveGameManager.QuickSave();
			}
			
			if (Input.GetButtonDown("QuickLoad"))
			{
				AdventureGame.Instance.saveGameManager.QuickLoad();
			}
		}
		
		private void CheckForPointerFocus()
		{
			if (_inventory.draggedItem != null)
			{
				// We're currently dragging an inventory item off the inventory.
				targetUnderPointer = GetUsableWithItemAtTarget(_inventory.draggedItem) as UsableBase;
			}
			else if (_inventory.selectedItem != null)
			{
				// We're using an inventory item currently.
				targetUnderPointer = GetUsableWithItemAtTarget(_inventory.selectedItem) as UsableBase;
			}
			else
			{
				// Otherwise look for a plain usable.
				targetUnderPointer = GetUsableAtTarget();
			}
		}
		
		/// <summary>
		/// If there is an object to use where we clicked, walk up to the object or use it immedaitely if we're near. If not, walk to the spot we touched.
		/// </summary>
		private void CheckForUsable(UsableBase usableItem)
		{
			// We have a target.
			if (usableItem != null)
			{
				_targetUsable = usableItem;
				
				// The selected item is kept only for usables that accept items; any other usable
				// is used plainly.
				if (usableItem is IUsableWithItem)
				{
					// A dropped item is still the dragged one here (DropItemOnScene), with nothing selected.
					_useWithItem = _inventory.draggedItem != null ? _inventory.draggedItem : _inventory.selectedItem;
				}
				else
				{
					_useWithItem = null;
				}
								
				// Check if we're already standing near the object.
				if (_focusList.Contains(_targetUsable))
				{
					// Use the object immediately.
					InteractWithTarget();
				}
				else
				{
					// We need to move towards we're we clicked first.
					SetMovementToTarget(usableItem.GetPointOfAction());
				}
			}
			else
			{
				// If there was no target, just move to the ground where we clicked. Ignore objects without usables.
				DisableTarget();
				// Clearing the target first stops an earlier usable from firing when the actor
				// walks past it.
				SetMovementToTarget();
			}
		}

		private void DisableTarget()
		{
			_useWithItem = null;
			_targetUsable = null;
		}

		/// <summary>
		/// Converts the pointer's screen position to a world point using the main camera.
		/// </summary>
		private void SetMovementToTarget()
		{
			// Get the position where the input mouse is positioned
			Vector2 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			SetMovementToTarget(targetPos);
		}

		/// <summary>
		/// Sets a new position for the player to navigate towards.
		/// </summary>
		private void SetMovementToTarget(Vector2 targetPos)
		{
			// An invisible actor does not pathfind and is placed directly at the target.
			if (_invisibleActor != null)
			{
				// An invisible actor is moved right to the location.
				actor.transform.position = targetPos;
			}
			else
			{
				// Set a new target for the main character and have it pathfind there using PathField.
				actor.SetTarget(targetPos, 0.5f, false);
			}
			
			// The movement sound plays for both a teleport and a pathfind.
			AdventureGame.Instance.adventureAudioManager.MovementCommand();
		}

		private InventoryDisplayItem GetInventoryItemUnderCursor()
		{
			// Only colliders on the "Input" layer are hit-tested for pointer picking.
			Transform rayHit = Utilities2D.GetHitFromPointerOnLayers(new string[] {"Input"});
			
			if (rayHit != null)
			{
				InventoryDisplayItem item = rayHit.GetComponent<InventoryDisplayItem>();
				
				if (item != null)
				{
					return item;
				}
			}
			
			return null;
		}

		private Usable GetUsableAtTarget()
		{
			Transform rayHit = Utilities2D.GetHitFromPointerOnLayers(new string[] {"Input"});
			
			if (rayHit != null)
			{
				ActionTouchable touchable = rayHit.GetComponent<ActionTouchable>();
				
				if (touchable != null)
				{
					return touchable.sceneItems.GetUsable();
				}
			}
			
			return null;
		}

		private IUsableWithItem GetUsableWithItemAtTarget(AdventureItem item)
		{
			Transform rayHit = Utilities2D.GetHitFromPointerOnLayers(new string[] {"Input"});
			
			if (rayHit != null)
			{
				ActionTouchable touchable = rayHit.GetComponent<ActionTouchable>();
				
				if (touchable != null)
				{
					return touchable.sceneItems.GetUsableWithItem(item);
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// After a delay, loop a coroutine set to call SortByNearest to update focus objects.
		/// </summary>
		private IEnumerator UpdateFocusList()
		{
			// Re-sorts every 0.1 seconds for the lifetime of this component, so the nearest usable
			// stays current while the actor moves.
			while (true)
			{
				yield return new WaitForSeconds(0.1f);
			
				if (actor != null)
				{
					_focusList.SortByNearest(actor.position2D);
				}
			}
		}
		
		/// <summary>
		/// Check the inventory button to see if it should be opened or closed.
		/// </summary>
		private void HandleInventoryButton()
		{
			if (Input.GetButtonDown("Inventory") || (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.action2WasPressed))
			{
				// Inventory navigation is added only for keyboard; it is removed on close whatever
				// the scheme.
				if (_inventory.isOpen)
				{
					AdventureGame.Instance.baseNavigationInput.Remove(_inventory);
				}
				else if (!_inventory.isOpen && inputScheme == InputScheme.Keyboard)
				{
					// To navigate inventory item directly on the inventory
					AdventureGame.Instance.baseNavigationInput.Add(_inventory);
				}
				
				_inventory.Toggle();
			}
		}
		
		/// <summary>
		/// When a usable is interacted with but immediately interacted with because the player is standing near the usable. Can also use an item on a usable if there is one.
		/// </summary>
		private void InteractWithTarget()
		{
			// Use the item on the usable.
			if (_useWithItem != null)
			{
				(_targetUsable as IUsableWithItem).UseWithItem(_useWithItem);
			}
			else
			{
				// Just use this usable.
				_targetUsable.Use();
			}
			
			// The target is cleared before movement stops, so a later AddFocusObject for the same
			// usable does not trigger it a second time.
			DisableTarget();
			
			actor.target.DisableTarget();
			
			// Stop movement
			actor.HaltMovement();
			
			AdventureGame.Instance.adventureAudioManager.UseItem();
		}
		
		/// <summary>
		/// Based on input, check the platform to determine what the preferred game input should be.
		/// </summary>
		private void CheckInputScheme()
		{
			// Mouse and keyboard, or touch.
			if (Input.touchCount > 0)
			{
				SetInputScheme(InputScheme.Touch);
			}
			else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
			{
				// A click is taken as mouse input only when no touches are present.
				if (Input.touchCount == 0)
				{
					SetInputScheme(InputScheme.Mouse);
				}
			}
			else if (Input.GetAxis("HorizontalKeys") != 0 || Input.GetAxis("VerticalKeys") != 0)
			{
				SetInputScheme(InputScheme.Keyboard);
			}
			else if (BaseGameController.Instance.gamepadInput != null && (BaseGameController.Instance.gamepadInput.anyButton || BaseGameController.Instance.gamepadInput.hasMovement))
			{
				SetInputScheme(InputScheme.Gamepad);
			}
		}

		/// <summary>
		/// Sets the input scheme, and handles all the input related settings when changing. This does nothing if the scheme is already in place.
		/// </summary>
		private void SetInputScheme(InputScheme newScheme)
		{
			// Returns early so per-frame detection does not redo cursor, UI and navigation setup
			// or cancel actions every frame.
			if (newScheme == _inputScheme) { return; }

			_inputScheme = newScheme;
			
			if (_inventory.isOpen && _inputScheme == InputScheme.Keyboard)
			{
				// To navigate inventory item directly on the inventory
				AdventureGame.Instance.baseNavigationInput.Add(_inventory);
			}
			else
			{
				AdventureGame.Instance.baseNavigationInput.Remove(_inventory);
			}
			
			_inventory.SetInputScheme(_inputScheme);
			BaseUIManager.Instance.SetInputScheme(_inputScheme);
			
			if (_inputScheme == InputScheme.Mouse)
			{
				// The mouse cursor is confined and shown; other schemes unlock and hide it.
				Cursor.lockState = CursorLockMode.Confined;
				Cursor.visible = true;
			}
			else
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = false;
			}
			
			if (_inputScheme == InputScheme.Keyboard || _inputScheme == InputScheme.Gamepad)
			{
				// Pointer hover has no meaning without a pointer, so its focus is released.
				targetUnderPointer = null;
			}
			
			CheckFocusList();
			// Switching schemes drops any pending walk-to-use target.
			CancelActions();
			
			if (inputSchemeChanged != null)
			{
				inputSchemeChanged(_inputScheme);
			}
		}
		
		/// <summary>
		/// Cancels the current, unfinished actions.
		/// </summary>
		private void CancelActions()
		{
			_targetUsable = null;
			_useWithItem = null;
			
			if (actor != null)
			{
				actor.target.DisableTarget();
			}
		}
		
		/// <summary>
		/// Check keyboard movement input and update the direct movement vector.
		/// </summary>
		private void UpdateDirectMovement()
		{
			//Sets a movement if the player is using the arrow keys.
			var keysPos = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			
			// The gamepad vector replaces the keyboard axes only on frames where the gamepad
			// direction changed.
			if (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.directionChanged)
			{
				keysPos = BaseGameController.Instance.gamepadInput.movement;
			}
			
			// A zero vector is skipped, so releasing the keys sends no movement.
			if (keysPos != Vector2.zero)
			{
				actor.SetMovement(keysPos);
			}
		}

		private void FindActor()
		{
			// Cleared first so an invisible actor from the previous scene is not kept if no Player
			// is found.
			_invisibleActor = null;
			
			GameObject actorObject = GameObject.FindGameObjectWithTag("Player");
			
			if (actorObject != null)
			{
				actor = actorObject.GetComponent<Actor>();
				_invisibleActor = actor.GetComponent<InvisibleActor>();
			}
		}
	}
}
