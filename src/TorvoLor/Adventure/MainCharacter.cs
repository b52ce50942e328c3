/*
 * In Awake, points the scene's CameraSmoothFollow2D at cameraFocus; one such camera must exist, as
 * the search result is used unchecked.
 */
using UnityEngine;
using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class MainCharacter : MonoBehaviour
    {
        public Transform cameraFocus;

        public void Awake()
        {
            SetCameraTarget();
        }

        void SetCameraTarget()
        {
            CameraSmoothFollow2D camera = FindObjectOfType<CameraSmoothFollow2D>();
            camera.target = cameraFocus;
        }
	}
}
