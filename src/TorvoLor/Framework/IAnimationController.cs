/*
 * Internal animation contract: fade out, reset, and set a material color.
 */
using UnityEngine;

namespace TorvoLor.Framework {
	internal interface IAnimationController {
		void FadeOut();
		void Reset();
		void SetMaterialColor(Color color);
	}
}
