/*
 * Pooled object contract: on/off toggles, a pool-use flag, a disable event.
 */
using System;

namespace TorvoLor.Core {
	public interface IPooledObject {
		event Action<IPooledObject> isDisabled;
		
		void ToggleOn();
		void ToggleOff();

		bool isUsedByObjectPool { get; set; }
	}
}
