/*
 * Scene marker drawn with a gizmo icon. Markers are equal when their positions match exactly, and
 * they sort by ascending world y.
 */
namespace TorvoLor.Adventure
{
	using UnityEngine;
	using System;

	public class ScaleMarker : MonoBehaviour, IEquatable<ScaleMarker>, IComparable<ScaleMarker>
	{
		void OnDrawGizmos()
		{
			Gizmos.DrawIcon(transform.position, "ScaleMarker.png", true);
		}		

		#region IEquatable implementation

		public bool Equals(ScaleMarker other)
		{
			return transform.position == other.transform.position;
		}

		#endregion

		#region IComparable implementation
		/// <summary>
		/// Only y is compared, so two markers at the same height compare as 0 even when Equals is
		/// false.
		/// </summary>
		public int CompareTo(ScaleMarker other)
		{
			if(transform.position.y > other.transform.position.y)
			{
				return 1;
			}
			else if(transform.position.y < other.transform.position.y)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}

		#endregion
	}
}
