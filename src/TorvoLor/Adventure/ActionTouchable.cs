/*
 * Collects the UsableBase components found by the configured search and, if any of them lacks a
 * focus display, spawns one focus prefab and shares it among all of them. Start also forces the
 * object onto the "Input" layer, logging a warning when it had to change it.
 */
using UnityEngine;
using System.Collections.Generic;
using TorvoLor.Core;
using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class ActionTouchable : MonoBehaviour
	{
		[System.NonSerialized]
		public List<UsableBase> sceneItems;
		[SerializeField]
		SearchForUsable searchForUsables = SearchForUsable.Root;

		/// <summary>
		/// Chooses which transform search helper Start uses to fill sceneItems.
		/// </summary>
		public enum SearchForUsable
		{
			Root,
			Current,
			Parent,
			Children
		}

		public void Start()
		{
			if(gameObject.layer != LayerMask.NameToLayer("Input"))
			{
				gameObject.layer = LayerMask.NameToLayer("Input");
				Debug.LogWarning("Layer of ActionTouchable should be 'Input'", gameObject);
			}

			switch(searchForUsables)
			{
				case SearchForUsable.Root:
					sceneItems = new List<UsableBase>(transform.GetInterfacesInRootAndChildren<UsableBase>());
					break;
				case SearchForUsable.Current:
					sceneItems = new List<UsableBase>(transform.GetInterfaces<UsableBase>());
					break;
				case SearchForUsable.Parent:
					sceneItems = new List<UsableBase>(transform.GetInterfacesInParentAndChildren<UsableBase>());
					break;
				case SearchForUsable.Children:
					sceneItems = new List<UsableBase>(transform.GetInterfacesInChildren<UsableBase>());
					break;
				default:
				break;
			}

			// One item without a displayFocus is enough to create a new one, and CreateFocusItem
			// then overwrites the displayFocus of every item, including those that already had
			// one.
			if(CheckForFocusItem())
			{
				CreateFocusItem();
			}
		}

		bool CheckForFocusItem()
		{
			for(int i = 0; i < sceneItems.Count; i++)
			{
				if(sceneItems[i].displayFocus == null)
				{
					return true;
				}
			}

			return false;
		}

		void CreateFocusItem()
		{
			// Indexing item 0 without a count check relies on CheckForFocusItem having returned
			// true, which needs at least one item.
			Transform parent = sceneItems[0].transform;
			
			GameObject focusPrefab = BaseGameController.Instance.GetPrefab(typeof(FadeInFadeOutSprites)) as GameObject;
			// Without the prefab no item receives a displayFocus, and the ones that were null stay
			// null.
			if(focusPrefab == null)
			{
				Debug.LogWarning("Tried to create focus for Usable but no prefab declared in GameController and returned in GetPrefab()");
				return;
			}

			GameObject display = parent.InstantiateGameObject(focusPrefab, null, null, null);
			FadeInFadeOutSprites displayFocus = display.GetComponentInChildren<FadeInFadeOutSprites>();

			// Every item points at the same FadeInFadeOutSprites, so showing or hiding focus for
			// one affects them all.
			for(int i = 0; i < sceneItems.Count; i++)
			{
				sceneItems[i].displayFocus = displayFocus;
			}			
		}
	}
}
