using UnityEngine;

namespace TorvoLor.Framework
{
	/// <summary>
	/// A character that walks a path to a target or moves directly by keyboard or gamepad, at speed
	/// units a second. It reports Moving while it walks and Idle when it stops.
	/// </summary>
	public class Actor : MonoBehaviour, IActor
	{
		public event StateChanged stateChanged;

		/// <summary>
		/// The visible part, drawn facing right; its localScale.x sign turns it left or right.
		/// </summary>
		public GameObject displayObject;
		public float speed = 3f;

		ActorTarget _target = new ActorTarget();
		ActorState _state = ActorState.Idle;
		Vector2 _movement;

		public ActorTarget target { get { return _target; } }
		public bool isAlive { get { return _state != ActorState.Dead; } }
		public Vector3 position { get { return transform.position; } }
		public Vector2 position2D { get { return transform.position; } }

		void Update()
		{
			if(_target.isActive)
			{
				FollowPath();
			}
			else if(_movement != Vector2.zero)
			{
				MoveDirectly();
			}
			else
			{
				SetState(ActorState.Idle);
			}
		}

		/// <summary>
		/// Walks the path to within distance of the point, or as near as it can get; every caller
		/// passes false for onlyIfReachable.
		/// </summary>
		public void SetTarget(Vector2 point, float distance, bool onlyIfReachable)
		{
			_movement = Vector2.zero;
			_target.Set(position2D, point, distance);
		}

		/// <summary>
		/// Walks onto the transform's position, or as near as the path goes.
		/// </summary>
		public void SetTarget(Transform targetTransform)
		{
			SetTarget(targetTransform.position, 0f, false);
		}

		/// <summary>
		/// Moves in the direction for one frame (at full speed for a length of 1 or more), dropping
		/// the path target. It does not step into obstacles.
		/// </summary>
		public void SetMovement(Vector2 direction)
		{
			_target.DisableTarget();
			_movement = direction.sqrMagnitude > 1f ? direction.normalized : direction;
		}

		public void HaltMovement()
		{
			_target.DisableTarget();
			_movement = Vector2.zero;
			SetState(ActorState.Idle);
		}

		/// <summary>
		/// Stops, and sets its animation controller, if any, back to idle and fully shown.
		/// </summary>
		public void Reset()
		{
			HaltMovement();

			IAnimationController animationController = GetComponent<IAnimationController>();
			if(animationController != null)
			{
				animationController.Reset();
			}
		}

		public void SetDisplayDirection(bool right)
		{
			if(displayObject != null)
			{
				Vector3 scale = displayObject.transform.localScale;
				scale.x = right ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
				displayObject.transform.localScale = scale;
			}
		}

		void FollowPath()
		{
			Vector2 next = Vector2.MoveTowards(position2D, _target.waypoint, speed * Time.deltaTime);
			MoveTo(next);

			if(next == _target.waypoint)
			{
				_target.NextWaypoint();
			}

			if(!_target.hasWaypoint || Vector2.Distance(next, _target.point) <= _target.distance)
			{
				HaltMovement();
			}
		}

		void MoveDirectly()
		{
			Vector2 next = position2D + _movement * speed * Time.deltaTime;
			_movement = Vector2.zero;

			if(LevelGrid.IsObstacleAt(next))
			{
				SetState(ActorState.Idle);
			}
			else
			{
				MoveTo(next);
			}
		}

		void MoveTo(Vector2 next)
		{
			Vector2 step = next - position2D;
			if(step.x != 0f)
			{
				SetDisplayDirection(step.x > 0f);
			}

			transform.position = new Vector3(next.x, next.y, transform.position.z);
			SetState(ActorState.Moving);
		}

		void SetState(ActorState newState)
		{
			if(_state != newState)
			{
				_state = newState;

				if(stateChanged != null)
				{
					stateChanged(this, newState);
				}
			}
		}
	}
}
