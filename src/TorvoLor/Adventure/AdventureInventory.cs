/*
 * Holds the player's items as an ordered list with a cursor, and keeps an InventoryDisplay in step
 * with it. Each add, remove, selection or scheme change clamps the cursor and then rebuilds the
 * display items from the list. Clicking two items looks up an ItemCombination and swaps the pair
 * for its result, and releasing a drag hands the item to the game's input controller to drop on
 * the scene. A timer-driven state machine slides the panel between shown and hidden, and Update
 * passes its progress to the display each frame. The contents are saved and restored as a JSON
 * list of display names.
 */
namespace TorvoLor.Adventure
{
	using System.Collections.Generic;

	using UnityEngine;

	using Boomlagoon.JSON;

	using TorvoLor.Framework;
	using TorvoLor.Core;

	/// <summary>
	/// Awake sets Instance, so the last instance to wake replaces any earlier one.
	/// </summary>
	public class AdventureInventory : MonoBehaviour, INavigationInput 
	{
		/// <summary>
		/// Raised after every add, remove, clear or load; Clear raises it once per re-added start
		/// item and once more at the end.
		/// </summary>
		public event System.Action changed;

		private const float showAnimationDuration = 0.2f;

		public static AdventureInventory Instance;

		/// <summary>
		/// GetItemCombination searches these in order, and the first pair that matches in either
		/// order wins.
		/// </summary>
		public List<ItemCombination> combinations = new List<ItemCombination>();

		/// <summary>
		/// Serialized starting contents; Awake copies them into _startItems so Clear can restore
		/// them.
		/// </summary>
		[SerializeField]
		protected List<AdventureItem> _items;
		protected List<AdventureItem> _startItems = new List<AdventureItem>();

		/// <summary>
		/// Every AdventureItem asset found under Resources, used to resolve names when loading from
		/// JSON.
		/// </summary>
		protected AdventureItem[] _itemDatabase;

		/// <summary>
		/// Non-null exactly while a drag is in progress; Update and StopDragging test it.
		/// </summary>
		protected InventoryDisplayItem _draggedDisplayItem;
		protected AdventureItem _draggedItem;

		/// <summary>
		/// Index into _items, or -1 for no selection; UpdateCursorPosition keeps it in range.
		/// </summary>
		private int _cursorPos = -1;

		/// <summary>
		/// Counts down from the duration to 0 while showing and back up while hiding, so 0 is fully
		/// shown and the duration is fully hidden.
		/// </summary>
		private float showAnimationTime = 0;
		private ShowAndHideState state = ShowAndHideState.Hidden;

		private InputScheme inputScheme = InputScheme.Mouse;

		private InventoryDisplay _display;

		public bool hasItems { get { return _items.Count > 0; } }
		public int cursorPos { get { return _cursorPos; } }
		/// <summary>
		/// Null when the cursor is -1.
		/// </summary>
		public AdventureItem selectedItem 
		{ 
			get 
			{ 
				if(_cursorPos >= 0)
				{
					return _items[_cursorPos];
				}
				else
				{
					return null;
				}
			} 
		}
		public AdventureItem draggedItem { get { return _draggedItem; } }
		/// <summary>
		/// True during the show animation but false as soon as hiding starts.
		/// </summary>
		public bool isOpen { get { return state == ShowAndHideState.Shown || state == ShowAndHideState.IsShowing; } }

		/// <summary>
		/// 0 means fully shown and 1 fully hidden; with the 0.2s duration, 0.05s into showing the
		/// timer is 0.15, giving 0.75.
		/// </summary>
		private float progressFromPosToOffset
		{
			get
			{
				if(state == ShowAndHideState.Hidden)
				{
					return 1;
				}
				else
				{
					return showAnimationTime / showAnimationDuration;
				}
			}
		}

		public InventoryDisplay display { get { return _display; } }

		/// <summary>
		/// The serialized items are captured as start items here, before anything can change the
		/// list.
		/// </summary>
		void Awake()
		{
			InitDatabase();
			Instance = this; 
		}

		/// <summary>
		/// After a scene load the display is rebuilt, the panel slides closed and any drag is
		/// cancelled.
		/// </summary>
		void OnLevelWasLoaded(int levelIndex)
		{
			UpdateItemsDisplay();
			Hide();
			StopDragging();
		}

		void Update() 
		{
			UpdateDisplay();

			// A drag ends when mouse button 0 is up: the item at the dragged display item's index
			// is dropped on the scene. Outside a running game the drag is only cancelled.
			if(_draggedDisplayItem != null)
			{
				if(AdventureGame.isRunning)
				{
					if(!Input.GetMouseButton(0))
					{					
						AdventureGame.Instance.inputController.DropItemOnScene(_items[_draggedDisplayItem.index]);
						StopDragging();
					}
				}
				else{
					StopDragging();
				}

			}

			if(state == ShowAndHideState.IsShowing)
			{
				showAnimationTime -= Time.deltaTime;
				// Clamping to 0 here, and to the duration below, leaves progress at exactly 0 or 1
				// at rest, which InventoryDisplay tests for the bag sprite and the selection
				// highlight.
				if(showAnimationTime <= 0)
				{
					showAnimationTime = 0;
					state = ShowAndHideState.Shown;

					//If inventory doesn't contain any items, then automatically close it again
					if(_items.Count == 0)
					{
						Hide();
					}
				}
			}

			if(state == ShowAndHideState.IsHiding)
			{
				showAnimationTime += Time.deltaTime;
				if(showAnimationTime >= showAnimationDuration)
				{
					showAnimationTime = showAnimationDuration;
					state = ShowAndHideState.Hidden;
				}
			}

			if(_display != null)
			{
				_display.SetProgressFromShownToNotShown(progressFromPosToOffset);
			}
		}

		/// <summary>
		/// Shows the display only while the game is running with showInventory set; otherwise it is
		/// hidden every frame.
		/// </summary>
		void UpdateDisplay()
		{
			if(BaseGameController.Instance != null)
			{
				if(BaseGameController.Instance.state == GameState.Running && AdventureGame.Instance.showInventory)
				{
					_display.Show();
				}
				else
				{
					_display.Hide();
				}
			}
		}

		/// <summary>
		/// Null is ignored without a message, and a refused unique duplicate only logs a warning.
		/// The cursor is clamped before the display is rebuilt, and the bag then queues its
		/// get-item animation.
		/// </summary>
		public void Add(AdventureItem newItem)
		{
			if(newItem == null)
			{
				return;
			}

			if(CanPickUpItem(newItem))
			{
				_items.Add(newItem);
				UpdateCursorPosition();
				UpdateItemsDisplay();
				_display.GetItem(newItem);

				(BaseGameController.Instance.audioManager as AdventureAudioManager).GotItem();

				OnChanged();
			}
			else
			{
				Debug.LogWarning("Add Item: " + newItem.displayName + " cannot be added");
			}
		}

		public bool CanPickUpItem(AdventureItem item)
		{
			if(item == null)
			{
				return false;
			}

			//Items that are unique cannot be added twice
			if(item.unique && HasItem(item))
			{
				return false;
			}

			return true;
		}

		public bool HasItem(AdventureItem item)
		{
			return _items.Contains(item);
		}

		/// <summary>
		/// Matches on display name among held items only.
		/// </summary>
		public bool HasItem(string key)
		{
			AdventureItem item = GetItemByName(key);
			return HasItem(item);
		}

		/// <summary>
		/// Removes only the first occurrence. Because an emptied list closes the panel, combining
		/// the last two items closes it before the result is added.
		/// </summary>
		public void Remove(AdventureItem item)
		{
			_items.Remove(item);
			UpdateCursorPosition();
			_display.RemoveItem(item);
			UpdateItemsDisplay();

			if(_items.Count == 0)
			{
				Hide();
			}

			(BaseGameController.Instance.audioManager as AdventureAudioManager).RemoveItem();

			OnChanged();
		}

		/// <summary>
		/// Only the first item whose display name equals the text is removed.
		/// </summary>
		public void Remove(string content)
		{
			for(int i = 0; i < _items.Count; i++)
			{
				if(_items[i].displayName == content)
				{
					Remove(_items[i]);
					return;
				}
			}
			Debug.LogWarning("Remove Item: " + content + " not found");
		}

		/// <summary>
		/// Wraps around: with three items, cursor 2 moves to 0, and -1 also moves to 0.
		/// </summary>
		public void Next()
		{
			if(_items.Count > 0)
			{
				_cursorPos++;
				if(_cursorPos >= _items.Count)
				{
					_cursorPos = 0;
				}
				UpdateItemsDisplay();
			}
		}

		/// <summary>
		/// Wraps the other way: 0 moves to the last index, and -1, which becomes -2, also goes to
		/// the last index.
		/// </summary>
		public void Previous()
		{
			if(_items.Count > 0)
			{
				_cursorPos--;
				if(_cursorPos < 0)
				{
					_cursorPos = _items.Count - 1;
				}
				UpdateItemsDisplay();
			}
		}

		/// <summary>
		/// Opens even when empty after posting the message, and Update closes it again when the
		/// show animation finishes.
		/// </summary>
		public void Toggle()
		{
			if(!AdventureGame.isRunning)
			{
				return;
			}

			if(isOpen)
			{
				Hide();
			}
			else
			{		
				if(!hasItems)
				{
					AdventureGame.Instance.messenger.Message(TextManager.Text("InventoryEmpty"));
				}

				Show();
			}
		}

		/// <summary>
		/// _draggedItem feeds draggedItem and the display's drag image; the drop in Update reads
		/// the item again by index.
		/// </summary>
		public void Drag(InventoryDisplayItem displayItem)
		{
			_draggedDisplayItem = displayItem;
			_draggedItem = _items[_draggedDisplayItem.index];
			_display.StartDragging(_draggedItem);
		}

		public void StopDragging()
		{
			if(_draggedDisplayItem != null)
			{
				_display.StopDragging();
				_draggedDisplayItem.StopDragging();
				_draggedDisplayItem = null;
				_draggedItem = null;
			}
		}

		/// <summary>
		/// Clicking the selected item again deselects it; clicking another one combines the two when
		/// a combination matches.
		/// </summary>
		public void Select(InventoryDisplayItem displayItem)
		{
			// The combination lookup pairs the current selection (null when nothing is selected)
			// with the clicked item; on a match the cursor is cleared before the pair is replaced.
			if(displayItem.index == _cursorPos)
			{
				Deselect();
				return;
			}
			ItemCombination combination = GetItemCombination(selectedItem, _items[displayItem.index]);
			if(combination != null)
			{
				_cursorPos = -1;
				CombineItems(combination);
				return;
			}
			_cursorPos = displayItem.index;
			UpdateItemsDisplay();
		}

		/// <summary>
		/// Has no effect under keyboard or gamepad, which keep an item selected.
		/// </summary>
		public void Deselect()
		{
			if(inputScheme != InputScheme.Keyboard && inputScheme != InputScheme.Gamepad)
			{
				_cursorPos = -1;
				UpdateItemsDisplay();
			}
		}

		/// <summary>
		/// Mouse and touch start with no selection; keyboard and gamepad select the first item if
		/// none was selected. Any drag in progress is cancelled.
		/// </summary>
		public void SetInputScheme(InputScheme newScheme)
		{
			inputScheme = newScheme;

			switch(inputScheme)			
			{
				case InputScheme.Mouse:
					{
						_cursorPos = -1;
						break;
					}

				case InputScheme.Touch:
					{
						_cursorPos = -1;
						break;
					}

				case InputScheme.Keyboard:
				case InputScheme.Gamepad:
					{
						if(_cursorPos < 0)
						{
							_cursorPos = 0;
						}
						break;
					}
			}

			UpdateCursorPosition();
			UpdateItemsDisplay();
			StopDragging();
		}

		/// <summary>
		/// Each start item goes back in through Add, so each one plays the get-item animation and
		/// sound and raises changed; duplicate unique start items are dropped.
		/// </summary>
		public void Clear()
		{
			_items.Clear();
			UpdateCursorPosition();

			for(int i = 0; i < _startItems.Count; i++)
			{
				Add(_startItems[i]);
			}
			UpdateItemsDisplay();

			OnChanged();
		}

		#region INavigationInput implementation

		/// <summary>
		/// Only left and right navigation do anything; the other handlers are empty.
		/// </summary>
		public void InputUp()
		{

		}

		public void InputDown()
		{

		}

		public void InputLeft()
		{
			Previous();
		}

		public void InputRight()
		{
			Next();
		}

		public void InputEnter()
		{

		}

		public void InputBack()
		{

		}



		#endregion

		/// <summary>
		/// Returns the live list, so changes made through it skip the cursor update, the display
		/// refresh and the changed event.
		/// </summary>
		public List<AdventureItem> GetItemList()
		{
			return _items;
		}

		/// <summary>
		/// A fresh list on each call; changing it does not touch the database array.
		/// </summary>
		public List<AdventureItem> GetDatabase()
		{
			return new List<AdventureItem>(_itemDatabase);
		}

		void OnChanged()
		{
			if(changed != null)
			{
				changed();
			}
		}

		/// <summary>
		/// The order of the two arguments does not matter.
		/// </summary>
		ItemCombination GetItemCombination(AdventureItem firstItem, AdventureItem secondItem)
		{
			for(int i = 0; i < combinations.Count; i++)
			{
				ItemCombination combination = combinations[i];
				if(combination.firstItem == firstItem && combination.secondItem == secondItem ||
					combination.firstItem == secondItem && combination.secondItem == firstItem)
				{
					return combination;
				}
			}

			return null;
		}

		/// <summary>
		/// Both inputs are removed before the result is added, and each step raises changed and
		/// plays its own sound and bag animation.
		/// </summary>
		void CombineItems(ItemCombination combination)
		{
			Remove(combination.firstItem);
			Remove(combination.secondItem);
			Add(combination.resultItem);
		}

		/// <summary>
		/// From Hidden the timer starts at the full duration; from IsHiding only the direction
		/// flips, so the slide reverses from its current point. Shown and IsShowing are left
		/// unchanged.
		/// </summary>
		void Show()
		{
			if(state == ShowAndHideState.Hidden)
			{
				showAnimationTime = showAnimationDuration;
				state = ShowAndHideState.IsShowing;
			}
			else if(state == ShowAndHideState.IsHiding)
			{
				state = ShowAndHideState.IsShowing;
			}

			UpdateCursorPosition();
		}

		/// <summary>
		/// Mirrors Show: from Shown the timer starts at 0, and from IsShowing the direction
		/// reverses; Hidden and IsHiding are unchanged.
		/// </summary>
		void Hide()
		{
			if(inputScheme != InputScheme.Keyboard && inputScheme != InputScheme.Gamepad)
			{
				Deselect();
			}

			if(state == ShowAndHideState.Shown)
			{
				showAnimationTime = 0;
				state = ShowAndHideState.IsHiding;
			}
			else if(state == ShowAndHideState.IsShowing)
			{
				state = ShowAndHideState.IsHiding;
			}

		}

		/// <summary>
		/// InventoryDisplay.Awake calls this when no display is set yet.
		/// </summary>
		public void SetDisplay(InventoryDisplay display)
		{
			_display = display;
			UpdateItemsDisplay();
		}

		protected void UpdateItemsDisplay()
		{
			if(_display != null)
			{
				_display.CreateDisplayItems(_items, _cursorPos);
			}
		}

		AdventureItem GetItemByName(string itemName)
		{
			for(int i = 0; i < _items.Count; i++)
			{
				if(_items[i].displayName == itemName)
				{
					return _items[i];
				}
			}

			return null;
		}

		void SetCursorToFirst()
		{
			_cursorPos = 0;
			UpdateCursorPosition();
		}

		void SetCursorToLast()
		{
			_cursorPos = _items.Count - 1;
			UpdateCursorPosition();
		}

		/// <summary>
		/// Clamps the cursor into range: with three items and cursor 2, removing one sets it to 1.
		/// Under keyboard or gamepad a -1 cursor becomes 0 whenever items exist.
		/// </summary>
		void UpdateCursorPosition()
		{
			if(_items.Count == 0)
			{
				_cursorPos = -1;
			}
			else if(_cursorPos >= _items.Count)
			{
				_cursorPos = _items.Count - 1;
			}

			if(inputScheme == InputScheme.Keyboard ||
				inputScheme == InputScheme.Gamepad )
			{
				if(_cursorPos < 0 && _items.Count > 0)
				{
					_cursorPos = 0;
				}
			}
		}

		void InitDatabase()
		{
			for(int i = 0; i < _items.Count; i++)
			{
				_startItems.Add(_items[i]);
			}


			// An empty path loads every AdventureItem under all Resources folders.
			_itemDatabase = Resources.LoadAll<AdventureItem>(string.Empty);
		}

		/// <summary>
		/// Returns the first asset whose display name matches, or null.
		/// </summary>
		AdventureItem GetItemFromDatabase(string itemName) 
		{
			for(int i = 0; i < _itemDatabase.Length; i++)
			{
				if(_itemDatabase[i].displayName == itemName)
				{
					return _itemDatabase[i];
				}
			}

			return null;
		}

		#region JSON Serialization

		/// <summary>
		/// Produces an object with an "items" array of display names in list order, with duplicates
		/// kept.
		/// </summary>
		public JSONObject GetJSON()
		{
			JSONObject jsonItems = new JSONObject();
			JSONArray jsonArray = new JSONArray();

			for(int i = 0; i < _items.Count; i++)
			{
				jsonArray.Add(new JSONValue(_items[i].displayName));
			}

			jsonItems.Add("items", jsonArray);

			return jsonItems;
		}
			
		/// <summary>
		/// Names are looked up in the whole database rather than in held items; a name with no
		/// matching asset is left out. The display is not refreshed after the new items are added.
		/// </summary>
		public void FromJSON(JSONObject inventoryData)
		{
			_items.Clear();
			UpdateCursorPosition();
			UpdateItemsDisplay();			

			JSONArray items = inventoryData.GetArray("items");
			// Items are added straight to the list, so they play no sound or bag animation and
			// raise no changed event of their own; changed is raised once at the end.
			for(int i = 0; i < items.Length; i++)
			{
				AdventureItem item = GetItemFromDatabase(items[i].Str);
				if(item != null)
				{
					_items.Add(item);
				}
			}

			OnChanged();
		}

		#endregion
	}						      
}
