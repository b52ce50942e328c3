// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System.Collections;

namespace UnityEngine {
	/// <summary>A running coroutine; yield it from another coroutine to wait until it ends.</summary>
	public sealed class Coroutine {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		/// <summary>The frame of the last yield: it resumes in a later frame.</summary>
		internal int waitFrame;
		/// <summary>Scaled time at which a WaitForSeconds ends (0 for other yields).</summary>
		internal double resumeAt;
		internal Coroutine waitingOn;
		internal Coroutine waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}
	}

	/// <summary>Waits the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
