/*
 * Drives the bag icon. Each frame it picks the open or closed sprite and fades the icon when the
 * inventory is hidden, and it plays queued get-item and remove-item animations one after another
 * on a separate animator. InventoryDisplay sets the open, shown and queue state, and Update turns
 * that state into visuals.
 */
namespace TorvoLor.Adventure
{
	using System.Collections.Generic;

	using UnityEngine.UI;
	using UnityEngine;

	public class InventoryBag : MonoBehaviour 
	{		
		public Image display;

		[SerializeField]
		protected Sprite _bagOpenedImage;
		[SerializeField]
		protected Sprite _bagClosedImage;

		[SerializeField]
		protected Animator _itemChangeAnimator;		
		protected Image _itemChangeImage;

		private bool _isOpen;

		/// <summary>
		/// Actions wait here so that several changes in one frame play in order.
		/// </summary>
		private Queue<ItemChangedAction> _showActions = new Queue<ItemChangedAction>();

		private enum ItemChangedActionType
		{
			GettingItem,
			RemovingItem
		}

		private class ItemChangedAction
		{
			public ItemChangedActionType actionType;
			public AdventureItem item;
		}

		private bool _doShow = true;

		/// <summary>
		/// True when animator layer 0 is in the state named ChangedItemIdle.
		/// </summary>
		protected bool _animatorIsIdle
		{
			get
			{
				return _itemChangeAnimator.GetCurrentAnimatorStateInfo(0).IsName("ChangedItemIdle");
			}
		}

		/// <summary>
		/// With the inventory turned off, the bag image is hidden and its EventTrigger destroyed,
		/// so it receives no pointer events.
		/// </summary>
		public void Awake()
		{
			if(!AdventureGame.Instance.showInventory)
			{
				display.enabled = false;
				var eventTrigger = GetComponent<UnityEngine.EventSystems.EventTrigger>();
				Destroy(eventTrigger);
			}

			if(_itemChangeAnimator != null)
			{
				_itemChangeImage = _itemChangeAnimator.GetComponent<Image>();
			}
		}

		public void Update()
		{
			UpdateImage();

			// At most one queued action starts per frame, and only once the previous one has
			// returned to idle; without an item-change animator none is shown.
			if(_itemChangeAnimator != null && _showActions.Count > 0 && _animatorIsIdle)
			{
				ShowAction(_showActions.Dequeue());
			}
		}

		/// <summary>
		/// The item's picture is set before the trigger fires, so the animation shows that item.
		/// </summary>
		void ShowAction(ItemChangedAction itemChangedAction)
		{
			_itemChangeImage.sprite = itemChangedAction.item.picture;
			if(itemChangedAction.actionType == ItemChangedActionType.GettingItem)
			{
				_itemChangeAnimator.SetTrigger("GetItem");
			}
			else
			{
				_itemChangeAnimator.SetTrigger("RemoveItem");
			}
		}

		public void GetItem(AdventureItem item)
		{
			// actionType keeps its default value, GettingItem.
			_showActions.Enqueue(new ItemChangedAction{item = item});
		}

		public void RemoveItem(AdventureItem item)
		{
			_showActions.Enqueue(new ItemChangedAction{actionType = ItemChangedActionType.RemovingItem, item = item});
		}

		public void ShowOpened()
		{
			_isOpen = true;
		}

		public void ShowClosed()
		{
			_isOpen = false;
		}

		public void Show()
		{
			_doShow = true;
		}

		public void Hide()
		{
			_doShow = false;
		}

		/// <summary>
		/// The opened sprite needs both flags; a hidden bag is drawn at 30% opacity.
		/// </summary>
		protected void UpdateImage()
		{
			if(_doShow && _isOpen) 
			{				
				display.sprite = _bagOpenedImage;
			}
			else
			{
				display.sprite = _bagClosedImage;
			}				

			if(_doShow)
			{				
				display.color = Color.white;
			}
			else
			{
				display.color = new Color(1, 1, 1, 0.3f);
			}
		}
	}
}
