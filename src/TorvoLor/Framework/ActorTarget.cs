using UnityEngine;

namespace TorvoLor.Framework
{
	/// <summary>
	/// Where an actor walks to: a point, the distance to it that counts as there, and the path to
	/// it from the path field (the level's grid when none is set, a straight line without a grid).
	/// </summary>
	public class ActorTarget
	{
		IPathField _pathField;
		Vector2Path _path = new Vector2Path();
		int _nextWaypoint;
		bool _isActive;

		public Vector2 point { get; private set; }
		public float distance { get; private set; }

		/// <summary>
		/// True while the actor still walks its path.
		/// </summary>
		public bool isActive { get { return _isActive; } }

		/// <summary>
		/// True once the walk is over: arrived, as near as the path goes, or the target disabled.
		/// </summary>
		public bool isReached { get { return !_isActive; } }

		public bool hasWaypoint { get { return _isActive && _nextWaypoint < _path.Count; } }
		public Vector2 waypoint { get { return _path[_nextWaypoint]; } }

		public void SetPathField(IPathField pathField)
		{
			_pathField = pathField;
		}

		public void DisableTarget()
		{
			_isActive = false;
			_path.Clear();
		}

		/// <summary>
		/// Finds the path from start to the point; an empty path (unreachable, or already within
		/// distance) leaves the target disabled.
		/// </summary>
		public void Set(Vector2 start, Vector2 targetPoint, float targetDistance)
		{
			point = targetPoint;
			distance = targetDistance;
			_path.Clear();
			_nextWaypoint = 0;

			if(Vector2.Distance(start, targetPoint) > targetDistance)
			{
				IPathField pathField = GetPathField();
				if(pathField != null)
				{
					pathField.GetPath(start, targetPoint, _path);
				}
				else
				{
					_path.Add(targetPoint);
				}
			}

			_isActive = _path.Count > 0;
		}

		public void NextWaypoint()
		{
			_nextWaypoint++;
		}

		IPathField GetPathField()
		{
			if(_pathField != null)
			{
				return _pathField;
			}

			if(BaseGameController.Instance != null && BaseGameController.Instance.levelGrid != null)
			{
				return BaseGameController.Instance.levelGrid;
			}

			return null;
		}
	}
}
