/*
 * Adventure-specific UI layer over BaseUIManager. It keeps itself only when Init succeeds, and
 * shows the on-screen menu button only for input schemes other than Keyboard and Gamepad. It
 * forwards main-menu, pause, resume and inventory requests to the AdventureGame singleton.
 */
using UnityEngine;

using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	
	public class AdventureUIManager : BaseUIManager {
		
		public GameObject menuButton;
		public SequenceDisplay sequenceDisplay;
		
		public AdventureUIManager () : base() {
		}
		
		public void Awake () {
			// When Init returns false, the whole GameObject is destroyed immediately rather than
			// at the end of the frame.
			if(!Init())
			{
				DestroyImmediate( gameObject );
				return;
			}
		}

		public override void SetInputScheme (InputScheme inputScheme) {
			base.SetInputScheme(inputScheme);
			if(menuButton != null)
			{

				menuButton.SetActive( _inputScheme != InputScheme.Keyboard && _inputScheme != InputScheme.Gamepad );
			}
		}
		
		public void LoadMainMenu () {
			// Autosave runs before the switch to the main menu, so current progress is written
			// first.
			AdventureGame.Instance.saveGameManager.AutoSave();
			AdventureGame.Instance.MainMenu();
		}
		
		public void Pause () {
			AdventureGame.Instance.Pause();
		}
		
		public void Resume () {
			AdventureGame.Instance.Resume();
		}

		public void ToggleInventory()
		{
			AdventureGame.Instance.inventory.Toggle();
		}
	}
}
