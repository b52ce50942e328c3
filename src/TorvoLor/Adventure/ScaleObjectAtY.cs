/*
 * Each frame, sets the object's uniform scale from the scene's ScaleMarkersFrontToBack according
 * to its y position. It keeps the sign of x so that a mirrored object stays mirrored.
 */
using UnityEngine;

namespace TorvoLor.Adventure {
	public class ScaleObjectAtY : MonoBehaviour {
		ScaleMarkersFrontToBack _scaleMarkers;
		Transform _transform;

		void Awake() {
			_transform = transform;
			// Looked up once; if the scene has no markers, Update leaves the scale untouched.
			_scaleMarkers = FindObjectOfType<ScaleMarkersFrontToBack>();
		}

		void Update () {
			if ( _scaleMarkers != null )
			{
				var scale = _scaleMarkers.GetScale( _transform.position.y );
				// Example: an x scale of -0.8 with a looked-up scale of 1.2 becomes (-1.2, 1.2,
				// 1.2); an x of exactly 0 counts as unmirrored.
				if( _transform.localScale.x >= 0 )
				{
					_transform.localScale = new Vector3( scale,scale,scale );
				}
				else {
					_transform.localScale = new Vector3( -scale,scale,scale );
				}
			}
			

		}
	}
}
