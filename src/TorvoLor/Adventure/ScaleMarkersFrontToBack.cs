/*
 * Maps a vertical position to a scale by interpolating between markers gathered from the scene at
 * Start. Each tagged object adds its y position and local y scale, and the list is sorted by y so
 * GetScale can walk adjacent pairs.
 */
namespace TorvoLor.Adventure
{
	using System.Collections.Generic;
	using UnityEngine;

	public class ScaleMarkersFrontToBack : MonoBehaviour 
	{
		public List<ScaleMarker> markers = new List<ScaleMarker>();

		void Start()
		{
			GatherMarkers();
		}

		/// <summary>
		/// Positions below the first marker or above the last take that marker's scale. Example:
		/// with markers at y 0 (scale 1) and y 10 (scale 0.5), pos 4 gives progress 0.4 and scale
		/// 0.8.
		/// </summary>
		public float GetScale(float pos)
		{
			if(markers.Count == 0)
			{
				return 1;
			}

			if(markers.Count == 1)
			{
				return markers[0].scale;
			}

			//Smaller
			if(pos < markers[0].y)
			{
				return markers[0].scale;
			}

			//Somewhere in between
			for(int i = 0; i < markers.Count - 1; i++)
			{
				float firstY = markers[i].y;
				float nextY = markers[i+1].y;

				if(pos >= firstY && pos <= nextY)
				{
					float progress = (pos - firstY) / (nextY - firstY);

					float firstScale = markers[i].scale;
					float nextScale = markers[i+1].scale;

					float newScale = Mathf.Lerp(firstScale, nextScale, progress);

					return newScale;
				}
			}

			//Bigger
			return markers[markers.Count-1].scale;
		}

		void GatherMarkers()
		{
			GameObject[] fromScene = GameObject.FindGameObjectsWithTag("ScaleMarker");
			for(int i = 0; i < fromScene.Length; i++)
			{
				// Inside this class ScaleMarker names the nested struct, not the component, so
				// this only records two numbers.
				ScaleMarker marker = new ScaleMarker();
				marker.y = fromScene[i].transform.position.y;
				marker.scale = fromScene[i].transform.localScale.y;

				markers.Add(marker);
			}

			// The pairwise search in GetScale relies on this ascending sort by y.
			markers.Sort();
		}

		/// <summary>
		/// Equality and ordering both use y alone.
		/// </summary>
		public struct ScaleMarker : System.IEquatable<ScaleMarker>, System.IComparable<ScaleMarker>
		{
			public float y;
			public float scale;

			public bool Equals(ScaleMarker other)
			{
				return y == other.y;
			}

			public int CompareTo(ScaleMarker other)
			{
				if(y > other.y)
				{
					return 1;
				}
				else if(y < other.y)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}
	}
}
