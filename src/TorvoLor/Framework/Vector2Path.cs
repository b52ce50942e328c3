using System.Collections.Generic;
using UnityEngine;

namespace TorvoLor.Framework
{
	/// <summary>
	/// The waypoints of a path, in walking order; an IPathField writes them into it.
	/// </summary>
	public class Vector2Path : List<Vector2>
	{
	}
}
