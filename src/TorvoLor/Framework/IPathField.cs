/*
 * Path field contract: update within bounds, write paths into a Vector2Path.
 */
using UnityEngine;

namespace TorvoLor.Framework
{
	public interface IPathField
	{
		void UpdateField(Bounds bounds);
		void GetPath(Vector2 startPos, Vector2 endPos, Vector2Path vectorPath);
	}
}
