/*
 * Turns a trigger area into a focus switch for usables: when any 2D collider enters or leaves,
 * every usable registered through Add is added to or removed from the standard focus list on
 * UsableBase. Awake makes sure a trigger exists, adding a circle trigger of radius 1 when the
 * object has no Collider2D at all.
 */
using UnityEngine;
using System.Collections.Generic;
using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class ActionPivot : MonoBehaviour
	{
		/// <summary>
		/// Cached in Awake, so position must not be read before Awake runs.
		/// </summary>
		Transform _transform;
		List<UsableBase> usableList = new List<UsableBase>();

		public void Awake ()
		{
			_transform = transform;

			Collider2D collider = GetComponent<Collider2D>();
			if(collider == null)
			{
				CircleCollider2D circleCollider = gameObject.AddComponent<CircleCollider2D>();
				circleCollider.isTrigger = true;
				circleCollider.radius = 1.0f;
			}
		}
		
		public void OnTriggerEnter2D(Collider2D coll)
		{
			for(int i = 0; i < usableList.Count; i++)
			{
				UsableBase.AddToStandardFocusList(usableList[i]);
			}
		}

		public void OnTriggerExit2D(Collider2D coll)
		{
			for(int i = 0; i < usableList.Count; i++)
			{
				UsableBase.RemoveFromStandardFocusList(usableList[i]);
			}
		}
		
		public Vector2 position
		{
			get
			{
				return _transform.position;
			}	
		}

		public void Add(UsableBase usable)
		{
			usableList.Add(usable);
		}
	}
}
