/*
 * Contract for anything exposing a Sprite icon.
 */
using UnityEngine;

namespace TorvoLor.StoryCrafter
{
	public interface IHasIcon {
		Sprite icon {
			get;
		}
	}
}
