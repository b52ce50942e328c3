/*
 * One slot of the inventory panel. It shows an item's picture, its optional name, a cursor, and
 * hover and drag states, and it passes pointer events on to AdventureInventory. Its index, set on
 * each rebuild, is how the inventory maps a click or drag back to the item list. Pointer handlers
 * on the EventTrigger are swapped whenever the input scheme changes: mouse gets click and hover,
 * touch gets press-to-drag, and other schemes get none.
 */
namespace TorvoLor.Adventure
{
	using System.Collections.Generic;
	using UnityEngine;

	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using UnityEngine.Events;

	using TorvoLor.Framework;

	public class InventoryDisplayItem : MonoBehaviour
	{		
		public Image cursor;
		public Text textMesh;
		public Image display;
		public int index = -1;

		/// <summary>
		/// Per-scheme EventTrigger entries built once in Start; the same entry objects are added
		/// and removed, so Contains can find them.
		/// </summary>
		private Dictionary<InputScheme, List<EventTrigger.Entry>> eventCallbacks = new Dictionary<InputScheme, List<EventTrigger.Entry>>();

		protected Transform _transform;
		protected Animator _animator;
		protected AdventureItem _item;

		protected bool _selected;
		protected bool _hover;
		protected bool _dragged;
		protected bool _wasInitialized;

		private EventTrigger _eventTrigger;
		private InputScheme _currentScheme;

		/// <summary>
		/// _wasInitialized makes a ShowSelected call that comes before Awake only store the flag,
		/// since UpdateDisplayState needs the animator cached here.
		/// </summary>
		public virtual void Awake()
		{
			_transform = transform;		
			_animator = GetComponent<Animator>();
			ShowSelected(false);			

			_wasInitialized = true;
		}

		public virtual void Start()
		{
			CreateEventHandlers();
		}

		/// <summary>
		/// Unsubscribes the handler that CreateEventHandlers added.
		/// </summary>
		public void OnDestroy()
		{
			BaseGameController.Instance.inputController.inputSchemeChanged -= InputSchemeChanged;
		}

		/// <summary>
		/// Called on every rebuild, so a reused slot can show a different item and index each time.
		/// </summary>
		public void SetItemAndPos(AdventureItem item, int currentIndex)
		{
			_item = item;
			display.sprite = item.picture;	
			index = currentIndex;
			if(textMesh != null)
			{
				textMesh.text = item.displayName;
			}
		}

		public void ShowSelected(bool show)
		{
			_selected = show;
			if(_wasInitialized)
			{				
				UpdateDisplayState();
			}
		}

		public void SetPosX(float posX)
		{
			_transform.localPosition = new Vector3(posX, 0);
		}

		/// <summary>
		/// Without a cursor image nothing is updated, hover and drag visuals included. A dragged
		/// slot hides its cursor and fades to 20% opacity.
		/// </summary>
		protected void UpdateDisplayState()
		{
			if(cursor == null)
			{
				return;
			}

			cursor.enabled = _selected && !_dragged;

			_animator.SetBool("hover", _hover);

			if(_dragged)
			{
				display.color = new Color(1, 1, 1, 0.2f);
			}
			else
			{
				display.color = Color.white;
			}
		}

		void CreateEventHandlers()
		{
			_eventTrigger = GetComponent<EventTrigger>();

			List<EventTrigger.Entry> mouseCallbacks = new List<EventTrigger.Entry>();
			mouseCallbacks.Add(CreateEventTrigger(EventTriggerType.PointerClick, PointerClick));
			mouseCallbacks.Add(CreateEventTrigger(EventTriggerType.PointerEnter, PointerEnter));
			mouseCallbacks.Add(CreateEventTrigger(EventTriggerType.PointerExit, PointerExit));

			eventCallbacks.Add(InputScheme.Mouse, mouseCallbacks);

			List<EventTrigger.Entry> touchCallbacks = new List<EventTrigger.Entry>();
			touchCallbacks.Add(CreateEventTrigger(EventTriggerType.PointerDown, Drag));

			eventCallbacks.Add(InputScheme.Touch, touchCallbacks);

			// Subscribing and then applying the current scheme installs the right handlers at
			// once.
			BaseGameController.Instance.inputController.inputSchemeChanged += InputSchemeChanged;		

			SetInputScheme(BaseGameController.Instance.inputController.inputScheme);
		}

		void InputSchemeChanged(InputScheme scheme)
		{			
			SetInputScheme(scheme);
		}

		/// <summary>
		/// Entries for the previous scheme are removed before the new ones are added, and
		/// _currentScheme starts at the enum's default value. Keyboard and gamepad have no entries,
		/// so switching to them only clears the pointer handlers.
		/// </summary>
		void SetInputScheme(InputScheme scheme)
		{
			//Remove events for old input scheme
			if(eventCallbacks.ContainsKey(_currentScheme))
			{				
				foreach(var triggerEntry in eventCallbacks[_currentScheme])
				{
					if(_eventTrigger.delegates.Contains(triggerEntry))
					{
						_eventTrigger.delegates.Remove(triggerEntry);
					}
				}
			}

			//Add event for current input scheme
			if(eventCallbacks.ContainsKey(scheme))
			{
				foreach(var triggerEntry in eventCallbacks[scheme])
				{
					if(!_eventTrigger.delegates.Contains(triggerEntry))
					{
						_eventTrigger.delegates.Add(triggerEntry);
					}
				}
			}

			_currentScheme = scheme;
		}

		/// <summary>
		/// Adds a single entry directly, outside the per-scheme lists, so scheme changes never
		/// remove it.
		/// </summary>
		void AddListener(EventTriggerType type, UnityAction<BaseEventData> callback)
		{
			var eventTrigger = GetComponent<EventTrigger>();

			var entry = CreateEventTrigger(type, callback);

			// finally add it to the event trigger's delegates
			eventTrigger.delegates.Add(entry);
		}

		static EventTrigger.Entry CreateEventTrigger(EventTriggerType type, UnityAction<BaseEventData> callback)
		{
			var entry = new EventTrigger.Entry();
			entry.eventID = type;
			entry.callback = new EventTrigger.TriggerEvent();

			entry.callback.AddListener(callback);

			return entry;
		}

		/// <summary>
		/// A click lets AdventureInventory select, deselect or combine.
		/// </summary>
		void PointerClick(BaseEventData args)
		{			
			AdventureGame.Instance.inventory.Select(this);
		}

		void PointerEnter(BaseEventData args)
		{
			_hover = true;
			UpdateDisplayState();
		}

		void PointerExit(BaseEventData args)
		{
			_hover = false;
			UpdateDisplayState();
		}

		void Drag(BaseEventData args)
		{
			StartDragging();
		}

		/// <summary>
		/// The inventory records the drag first and the slot then fades itself;
		/// AdventureInventory.StopDragging calls StopDragging back when the drag ends.
		/// </summary>
		void StartDragging()
		{
			AdventureGame.Instance.inventory.Drag(this);
			_dragged = true;
			UpdateDisplayState();
		}

		public void StopDragging()
		{	
			_dragged = false;
			UpdateDisplayState();
		}
	}
}
