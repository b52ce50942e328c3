using UnityEngine;

namespace TorvoLor.Framework
{
	/// <summary>
	/// Moves the camera's x and y towards the target each frame, closing smoothing times the gap a
	/// second; z is kept.
	/// </summary>
	public class CameraSmoothFollow2D : MonoBehaviour
	{
		public Transform target;
		public float smoothing = 5f;

		void LateUpdate()
		{
			if(target == null)
			{
				return;
			}

			Vector3 position = transform.position;
			Vector2 next = Vector2.Lerp(position, target.position, Mathf.Clamp01(smoothing * Time.deltaTime));
			transform.position = new Vector3(next.x, next.y, position.z);
		}
	}
}
