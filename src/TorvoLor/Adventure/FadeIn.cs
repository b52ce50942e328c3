/*
 * On start, checks once per frame until the game controller is neither loading nor paused, then
 * starts the scene fader's fade-in with a duration argument of 2.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	public class FadeIn : MonoBehaviour {
		
		IEnumerator Start () {
			while (BaseGameController.Instance.state == GameState.Loading || BaseGameController.Instance.state == GameState.Paused)
			{
				yield return null;
			}
			BaseUIManager.Instance.sceneFader.FadeIn(2);
		}
	}
}
