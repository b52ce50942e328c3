/*
 * Hides the display object in Awake, then each frame shows it only while the input scheme is
 * Keyboard and hides it under any other scheme.
 */
using UnityEngine;
using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class InvisibleActor : MonoBehaviour
	{
		public GameObject displayObject;

		public void Awake()
		{
			displayObject.SetActive(false);
		}
		
		public void Update()
		{
			if(AdventureGame.Instance.inputController.inputScheme == InputScheme.Keyboard)
			{
				ShowCharacter(true);
			}
			else
			{
				ShowCharacter(false);
			}
		}
		
		void ShowCharacter(bool doShow)
		{
			displayObject.SetActive(doShow);
		}
	}
}
