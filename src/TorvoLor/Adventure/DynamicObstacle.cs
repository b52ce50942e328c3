/*
 * Obstacle backed by a Collider2D whose enabling and disabling refreshes the level grid over the
 * collider's bounds. DestroyObstaclePermanently also enters the hash, so a later Awake destroys
 * the object.
 */
using TorvoLor.Framework;
using UnityEngine;
using System.Collections;

namespace TorvoLor.Adventure
{
	public class DynamicObstacle : MonoBehaviourWithHash
	{
		Collider2D collider2d;

		void Awake()
		{
			collider2d = GetComponent<Collider2D>();
			
			if(hashWasEntered)
			{
				Destroy(gameObject);
			}
		}

		public void DestroyObstaclePermanently()
		{
			// Bounds are read while the collider is still enabled, because a disabled collider
			// reports empty bounds.
			Bounds bounds = collider2d.bounds;

			collider2d.enabled = false;

			BaseGameController.Instance.levelGrid.UpdateField(bounds);			    

			EnterHash();	
		}
		
		public void EnableObstacle()
		{
			// A disabled collider has empty bounds, so they are read once it is enabled.
			collider2d.enabled = true;			

			Bounds bounds = collider2d.bounds;

			BaseGameController.Instance.levelGrid.UpdateField(bounds);
		}
		
		public void DisableObstacle()
		{
			Bounds bounds = collider2d.bounds;
			
			collider2d.enabled = false;
			
			BaseGameController.Instance.levelGrid.UpdateField(bounds);
		}
		
		public void DisableObstacleDelayed()
		{
			StartCoroutine(ExecuteDisableObstacleDelayed());
		}
		
		/// <summary>
		/// Disabling waits one frame.
		/// </summary>
		IEnumerator ExecuteDisableObstacleDelayed()
		{
			yield return null;	
			
			DisableObstacle();
		}
	}
}
