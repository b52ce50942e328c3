/*
 * Story action that points the main camera's CameraSmoothFollow2D at either the Player-tagged
 * object or a named object. It prefers a child called CameraFocus under that object's root. The
 * node's key picks the mode, and for Object its content names the target.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Scene")]
	public class CameraAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		public enum CameraActionType {
			Player,
			Object
		}
		
		/// <summary>
		/// Case-insensitive parse with Player as the fallback: "object" gives Object, while an
		/// empty or unknown key throws inside Enum.Parse and is caught, giving Player.
		/// </summary>
		public static CameraActionType TypeFromString (string typeName) {
			try {
				return (CameraActionType) System.Enum.Parse(typeof(CameraActionType), typeName, true);
			}
			catch {
				return CameraActionType.Player;
			}
		}
		
		public void Execute (StoryPlayer player, StoryItem storyItem) {
			var type = TypeFromString(storyItem.key);
			switch (type)
			{
				case CameraActionType.Player:
					CameraOnPlayer();
					break;
				case CameraActionType.Object:
					CameraOnObject(storyItem.content);
					break;
			}
		}
		
		/// <summary>
		/// If no Player-tagged object is found, the camera target is left unchanged.
		/// </summary>
		static void CameraOnPlayer () {
			var player = GameObject.FindGameObjectWithTag("Player");
			if (player != null)
			{
				
				// The lookup starts at the root transform, so a CameraFocus placed under the same
				// root as the tagged object is found as well.
				var focus = player.transform.root.FindChild("CameraFocus");
				if (focus != null)
				{
					Camera.main.GetComponent<CameraSmoothFollow2D>().target = focus;
				}
				else {
					Camera.main.GetComponent<CameraSmoothFollow2D>().target = player.transform;
				}
			}
		}
		
		/// <summary>
		/// Uses the same focus rule as CameraOnPlayer, but finds the object by name; a name that
		/// matches nothing leaves the target unchanged.
		/// </summary>
		static void CameraOnObject (string objectName) {
			var obj = GameObject.Find(objectName);
			if (obj != null)
			{
				var focus = obj.transform.root.FindChild("CameraFocus");
				if (focus != null)
				{
					Camera.main.GetComponent<CameraSmoothFollow2D>().target = focus;
				}
				else {
					Camera.main.GetComponent<CameraSmoothFollow2D>().target = obj.transform;
				}
			}
		}
	}
}
