using Cores.Cameras;
using Sirenix.OdinInspector;
using UnityEngine;


namespace Utils
{
    public class CameraCapture : MonoBehaviour
    {
        #region Public Methods

        public void Update()
        {
            if (Input.GetKeyUp(KeyCode.I))
            {
                FadeIn();
            }

            if (Input.GetKeyUp(KeyCode.O))
            {
                FadeOut();
            }

            if (Input.GetKeyUp(KeyCode.H))
            {
                DisableAllCanvas();
            }

            if (Input.GetKeyUp(KeyCode.G))
            {
                AllCanvasInScreenSpaceCamera();
            }

            if (Input.GetKeyUp(KeyCode.S))
            {
                imageSequenceOut.StartRecording();
            }

            if (Input.GetKeyUp(KeyCode.D))
            {
                imageSequenceOut.StopRecording();
            }

            // Example: a FadeIn at t = 10 with autoFadeOutTime 2 fades out at t = 12. FadeOut
            // clears fadeIn, so this fires only once per FadeIn.
            if (autoFadeOut && fadeIn && fadeInAt + autoFadeOutTime <= Time.time)
            {
                FadeOut();
            }
        }

        #endregion


        #region Private Fields

        [SerializeField] Animator animator = null;

        bool fadeIn = false;
        float fadeInAt = 0f;

        [SerializeField] bool autoFadeOut = true;
        [SerializeField] float autoFadeOutTime = 2f;

        [SerializeField] ImageSequenceOut imageSequenceOut = null;

        #endregion


        #region Private Methods

        void FadeIn()
        {
            // The time is recorded for the auto fade-out check in Update.
            fadeInAt = Time.time;
            fadeIn = true;

            animator.SetTrigger("FadeIn");
        }

        void FadeOut()
        {
            fadeIn = false;

            animator.SetTrigger("FadeOut");
        }

        [Button]
        public void DisableAllCanvas()
        {
            // FindObjectsOfType returns only active objects, so canvases hidden here are not found
            // again by later calls.
            foreach (Canvas canvas in FindObjectsOfType<Canvas>())
            {
                canvas.gameObject.SetActive(false);
            }
        }

        [Button]
        public void AllCanvasInScreenSpaceCamera()
        {
            foreach (Canvas canvas in FindObjectsOfType<Canvas>())
            {
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = Manager.Camera;
                // Each canvas is drawn 5 units in front of the camera.
                canvas.planeDistance = 5f;
            }
        }

        #endregion
    }
}
