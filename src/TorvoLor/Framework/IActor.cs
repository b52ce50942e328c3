/*
 * Actor contract: alive flag, 3D and 2D positions, and a state-change event passing the actor and
 * its ActorState.
 */
using UnityEngine;

namespace TorvoLor.Framework {
	public enum ActorState { Idle, Moving, TakingAction, Dead, Disabled }

	public delegate void StateChanged(IActor actor, ActorState state);

	public interface IActor
	{
		event StateChanged stateChanged;

		bool isAlive { get; }
		Vector3 position { get; }
		Vector2 position2D { get; }
	}
}
