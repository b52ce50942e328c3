using UnityEngine;

namespace TorvoLor.Core {
	public static class GameObjectFactory {
		/// <summary>
		/// A copy of the prefab's object in the scene; returns the copy's component.
		/// </summary>
		public static T Instantiate<T>(T prefab) where T : Component {
			return Object.Instantiate(prefab);
		}
	}
}
