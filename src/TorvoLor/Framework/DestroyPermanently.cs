namespace TorvoLor.Framework {
	/// <summary>
	/// An object that, once destroyed by Execute, stays gone.
	/// </summary>
	public class DestroyPermanently : MonoBehaviourWithHash {
		void Start() {
			if (hashWasEntered) {
				Destroy(gameObject);
			}
		}

		public void Execute() {
			EnterHash();
			Destroy(gameObject);
		}
	}
}
