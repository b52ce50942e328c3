/*
 * Renders the inventory panel. It keeps one InventoryDisplayItem per held item, reusing pooled
 * instances, and slides the item container between two anchor transforms using a progress value
 * from AdventureInventory. It also passes item-change and drag notices on to the bag and the drag
 * image. It registers itself with the inventory in Awake, and from then on the inventory rebuilds
 * it on each change.
 */
namespace TorvoLor.Adventure
{
	using System.Collections.Generic;
	using System.Collections;

	using UnityEngine;

	using TorvoLor.StoryCrafter;
	using TorvoLor.Framework;
	using TorvoLor.Core;

	public class InventoryDisplay : MonoBehaviour
	{
		[SerializeField]
		protected InventoryDisplayItem _displayPrefab;
		[SerializeField]
		protected Transform _itemContainer;
		[SerializeField]
		protected InventoryBag _inventoryBag;

		[SerializeField]
		protected Transform _shownPosition;
		[SerializeField]
		protected Transform _notShownPosition;

		[SerializeField]
		protected Transform _draggableItem;

		/// <summary>
		/// The display item under the cursor, reset on each rebuild; its highlight shows only while
		/// the panel is fully open.
		/// </summary>
		private InventoryDisplayItem _selectedItem;

		private List<InventoryDisplayItem> _displayItems = new List<InventoryDisplayItem>();

		/// <summary>
		/// Deactivated display items kept for reuse instead of being destroyed.
		/// </summary>
		private Stack<InventoryDisplayItem> _displayItemPool = new Stack<InventoryDisplayItem>();

		public void Awake()
		{
			if(AdventureGame.Instance != null && AdventureGame.Instance.inventory != null && AdventureGame.Instance.inventory.display == null)
			{
				AdventureGame.Instance.inventory.SetDisplay(this);
			}

			_draggableItem.gameObject.SetActive(false);
		}

		/// <summary>
		/// Grows from the pool first and instantiates only when the pool is empty, and shrinks from
		/// the end: with five shown and three items, the last two are deactivated and pushed. Every
		/// slot is then rebound to its item and index, so each index matches a position in the
		/// list.
		/// </summary>
		public void CreateDisplayItems(List<AdventureItem> items, int cursorPos)
		{
			while(items.Count > _displayItems.Count)
			{
				if(_displayItemPool.Count > 0)
				{
					var displayItem = _displayItemPool.Pop();
					displayItem.gameObject.SetActive(true);
					_displayItems.Add(displayItem);
					// Moving a reused item to the end keeps sibling order equal to list order.
					displayItem.transform.SetAsLastSibling();
				}
				else
				{
					var displayItem = GameObjectFactory.Instantiate(_displayPrefab);
					displayItem.transform.SetParent(_itemContainer);

					_displayItems.Add(displayItem);
				}
			}

			while(items.Count < _displayItems.Count)
			{
				var displayItem = _displayItems[_displayItems.Count-1];
				displayItem.gameObject.SetActive(false);
				_displayItems.Remove(displayItem);

				_displayItemPool.Push(displayItem);
			}

			_selectedItem = null;
			for(int i = 0; i < items.Count; i++)
			{ 
				_displayItems[i].SetItemAndPos(items[i], i);
				_displayItems[i].ShowSelected(i == cursorPos);
				if(i == cursorPos)
				{
					_selectedItem = _displayItems[i];
				}
			}
		}

		/// <summary>
		/// Progress 0 puts the container at the shown anchor and 1 at the hidden one; the bag looks
		/// closed only at 1, and the cursor highlight shows only at exactly 0.
		/// </summary>
		public void SetProgressFromShownToNotShown(float progress)
		{
			_itemContainer.position = Vector3.Lerp(_shownPosition.position, _notShownPosition.position, progress);
			if(progress >= 1)
			{
				_inventoryBag.ShowClosed();
			}
			else
			{
				_inventoryBag.ShowOpened();
			}
			if(_selectedItem != null)
			{
				_selectedItem.ShowSelected(progress == 0);
			}
		}

		public void Show()
		{
			// Hiding works through the CanvasGroup alpha, so the items stay in place and keep
			// their state.
			_itemContainer.GetComponent<CanvasGroup>().alpha = 1;
			_inventoryBag.Show();
		}

		public void Hide()
		{
			_itemContainer.GetComponent<CanvasGroup>().alpha = 0;
			_inventoryBag.Hide();
		}

		public void GetItem(AdventureItem item)
		{
			_inventoryBag.GetItem(item);
		}


		public void RemoveItem(AdventureItem item)
		{
			_inventoryBag.RemoveItem(item);
		}

		public void StartDragging(AdventureItem item)
		{
			_draggableItem.gameObject.SetActive(true);
			_draggableItem.GetComponent<DraggableDisplay>().UpdatePos();
			_draggableItem.GetComponent<UnityEngine.UI.Image>().sprite = item.picture;
		}

		public void StopDragging()
		{
			_draggableItem.gameObject.SetActive(false);
		}
	}
}
