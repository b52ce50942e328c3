// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// 2D overlap queries and trigger enter/exit (for pairs with a Rigidbody2D on at least one side); no simulation.
	/// Only enabled colliders of active scene objects count, triggers included.
	/// </summary>
	public static class Physics2D {
		static Dictionary<long, (Collider2D a, Collider2D b)> _touching = new Dictionary<long, (Collider2D, Collider2D)>();

		public static Collider2D OverlapPoint(Vector2 point, int layerMask) {
			Collider2D[] all = OverlapPointAll(point, layerMask);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) {
			var result = new List<Collider2D>();
			foreach (Collider2D c in Live(layerMask)) {
				if (c.Touches(point, Vector2.zero, -1f)) {
					result.Add(c);
				}
			}
			return result.ToArray();
		}

		static List<Collider2D> Live(int layerMask) {
			var result = new List<Collider2D>();
			foreach (GameObject go in Engine.objects) {
				if (!go.destroyed && (layerMask & (1 << go.layer)) != 0 && go.activeInHierarchy && !go.isAsset) {
					foreach (Component c in go.components) {
						if (c is Collider2D collider && collider.enabled) {
							result.Add(collider);
						}
					}
				}
			}
			return result;
		}

		/// <summary>Sends OnTriggerEnter2D / OnTriggerExit2D for pairs (one a trigger) that started or stopped overlapping.</summary>
		internal static void UpdateTriggers() {
			List<Collider2D> live = Live(-1);
			var bodies = live.ConvertAll(c => c.GetComponentInParent<Rigidbody2D>());
			var now = new Dictionary<long, (Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					Collider2D a = live[i];
					Collider2D b = live[j];
					if ((a.isTrigger || b.isTrigger) && CanMeet(a, bodies[i], b, bodies[j]) && a.Overlaps(b)) {
						now[Key(a, b)] = (a, b);
					}
				}
			}
			Dictionary<long, (Collider2D a, Collider2D b)> before = _touching;
			_touching = now;
			foreach (var pair in before) {
				if (!now.ContainsKey(pair.Key)) {
					Tell(pair.Value.a, "OnTriggerExit2D", pair.Value.b);
					Tell(pair.Value.b, "OnTriggerExit2D", pair.Value.a);
				}
			}
			foreach (var pair in now) {
				if (!before.ContainsKey(pair.Key)) {
					Tell(pair.Value.Item1, "OnTriggerEnter2D", pair.Value.Item2);
					Tell(pair.Value.Item2, "OnTriggerEnter2D", pair.Value.Item1);
				}
			}
		}

		/// <summary>
		/// Two colliders meet when at least one has a Rigidbody2D (on its object or a parent), and they are not
		/// on one object or under one body.
		/// </summary>
		static bool CanMeet(Collider2D a, Rigidbody2D bodyA, Collider2D b, Rigidbody2D bodyB) {
			if (ReferenceEquals(a.gameObject, b.gameObject)) {
				return false;
			}
			if (bodyA is null && bodyB is null) {
				return false;
			}
			return !ReferenceEquals(bodyA, bodyB);
		}

		static long Key(Collider2D a, Collider2D b) {
			int x = Math.Min(a.GetInstanceID(), b.GetInstanceID());
			int y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
			return ((long)x << 32) | (uint)y;
		}

		static void Tell(Collider2D receiver, string message, Collider2D other) {
			GameObject go = receiver.gameObject;
			if (Object.IsNull(go)) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour script && !script.destroyed && script.awoken) {
					Engine.Send(script, message, out _, other);
				}
			}
		}

		internal static void Reset() {
			_touching = new Dictionary<long, (Collider2D, Collider2D)>();
		}
	}

	/// <summary>
	/// A 2D shape on a game object; its bounds follow the transform position and lossy scale, and are
	/// empty while it is disabled, as the engine's are.
	/// </summary>
	public abstract class Collider2D : Behaviour {
		public bool isTrigger;

		internal Vector2 Center {
			get {
				Vector3 position = transform.position;
				return new Vector2(position.x, position.y);
			}
		}

		/// <summary>Half size of the box, or (r, r) for a circle.</summary>
		internal abstract Vector2 HalfSize { get; }

		/// <summary>The radius for a circle, -1 for a box.</summary>
		internal abstract float Radius { get; }

		public Bounds bounds {
			get {
				if (!enabled) {
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Vector2 half = HalfSize;
				return new Bounds(new Vector3(Center.x, Center.y, transform.position.z), new Vector3(half.x * 2f, half.y * 2f, 0f));
			}
		}

		internal bool Overlaps(Collider2D other) {
			return Touches(other.Center, other.HalfSize, other.Radius);
		}

		/// <summary>Whether this shape touches a box (radius -1) or a circle at that center.</summary>
		internal bool Touches(Vector2 center, Vector2 half, float radius) {
			float r = Radius;
			if (r >= 0f && radius >= 0f) {
				return (Center - center).sqrMagnitude <= (r + radius) * (r + radius);
			}
			if (r >= 0f) {
				return CircleTouchesBox(Center, r, center, half);
			}
			if (radius >= 0f) {
				return CircleTouchesBox(center, radius, Center, HalfSize);
			}
			Vector2 mine = HalfSize;
			return Math.Abs(Center.x - center.x) <= mine.x + half.x && Math.Abs(Center.y - center.y) <= mine.y + half.y;
		}

		static bool CircleTouchesBox(Vector2 circle, float radius, Vector2 box, Vector2 half) {
			var closest = new Vector2(Mathf.Clamp(circle.x, box.x - half.x, box.x + half.x), Mathf.Clamp(circle.y, box.y - half.y, box.y + half.y));
			return (closest - circle).sqrMagnitude <= radius * radius;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1f, 1f);

		internal override Vector2 HalfSize {
			get {
				Vector3 scale = transform.lossyScale;
				return new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
			}
		}

		internal override float Radius {
			get { return -1f; }
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal override Vector2 HalfSize {
			get { return new Vector2(Radius, Radius); }
		}

		internal override float Radius {
			get {
				Vector3 scale = transform.lossyScale;
				return Math.Abs(radius) * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			}
		}
	}

	/// <summary>Exists so scripts can find it; nothing is simulated.</summary>
	public class Rigidbody2D : Component {
	}
}
