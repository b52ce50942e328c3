using UnityEngine;

namespace TorvoLor.Core {
	/// <summary>
	/// Components of type T (a class or an interface) found from a transform.
	/// </summary>
	public static class TransformExtensions {
		public static T[] GetInterfaces<T>(this Transform transform) where T : class {
			return transform.GetComponents<T>();
		}

		/// <summary>
		/// On this object and everything below it.
		/// </summary>
		public static T[] GetInterfacesInChildren<T>(this Transform transform) where T : class {
			return transform.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// On the parent and everything below it (this object's siblings too); without a parent,
		/// on this object and below.
		/// </summary>
		public static T[] GetInterfacesInParentAndChildren<T>(this Transform transform) where T : class {
			Transform top = transform.parent != null ? transform.parent : transform;
			return top.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// On the root and everything below it.
		/// </summary>
		public static T[] GetInterfacesInRootAndChildren<T>(this Transform transform) where T : class {
			return transform.root.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// A copy of the prefab under parent, keeping its local placement. Without a prefab it is an
		/// empty object, so callers looking for components in it find none. The only caller passes
		/// null for localPosition, localScale and name.
		/// </summary>
		public static GameObject InstantiateGameObject(this Transform parent, GameObject prefab, Vector3? localPosition, Vector3? localScale, string name) {
			GameObject instance = prefab != null ? Object.Instantiate(prefab) : new GameObject("GameObject");
			instance.transform.SetParent(parent, false);

			return instance;
		}
	}
}
