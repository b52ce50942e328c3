/*
 * Actor action contract with range, cooldown and Execute, plus weapon kinds.
 */
using TorvoLor.Core;

namespace TorvoLor.Framework {
	public enum WeaponType { None, Melee, Artillery, Bullet, Healing };
	
	public interface IActorAction
	{
		float range { get; }
		float cooldown { get; }

		void Execute();
	}
}
