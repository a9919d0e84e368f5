/*
 * Drops boxes onto the planet one at a time and hides them again after they land. All instances
 * share a static list, an active count and the time of the last activation, so any running
 * instance may start the next box and the pacing is global. The delay before the next drop comes
 * from activationCurve, evaluated at the fraction of boxes already active. A dropped box starts at
 * a random height above its rest position and slides down at a random speed. On landing it shows
 * its effect and starts a coroutine that retires the box once a camera angle check passes.
 */
using Cores;
using Cores.Cameras;
using Cores.Games;
using System.Collections.Generic;
using UnityEngine;
using SmartUnity;
using System.Linq;
using Coroutine = SmartUnity.Coroutine;
using Time = Cores.Games.Time;

namespace Planets.Props
{
    /// <summary>
    /// Box wich falls from the sky and hit the ground and then desapear
    /// </summary>
    public class FallingBox : MonoBehaviour
    {
        Game game;

        /// <summary>
        /// True from Activate until the coroutine retires the box; only inactive boxes can be
        /// picked to drop.
        /// </summary>
        bool activated = false;
        /// <summary>
        /// Set on landing so Deactivate runs once per drop even though Update keeps seeing the box
        /// at rest height.
        /// </summary>
        bool deactivated = false;

        [SerializeField] GameObject box;
        Transform boxTransform;
        [SerializeField] Animator boxAnimator;

        [SerializeField] GameObject fx;
        [SerializeField] Vector2 fxCamAngle = new Vector2(80, 180);

        [SerializeField] Vector2 fallingHeight = new Vector2(8, 12);
        Vector3 localPositionBuffer = Vector3.zero;
        float startHeight = 1;
        [SerializeField] Vector2 fallingSpeed = new Vector2(1.5f, 3f);
        float speed = 2;

        [SerializeField] Vector2 deactivateCamAngle = new Vector2(20, 80);
        [SerializeField] float deactivateDelta = 1;

        [SerializeField] AnimationCurve activationCurve;

        /// <summary>
        /// Shared by every instance; Awake registers it, OnDestroy unregisters it.
        /// </summary>
        static List<FallingBox> fallingBoxes = new List<FallingBox>();
        /// <summary>
        /// Boxes currently dropped and not yet retired; Update drops another only while this is
        /// below the list size.
        /// </summary>
        static int boxActivated = 0;
        /// <summary>
        /// Play time of the most recent activation by any instance.
        /// </summary>
        static float lastUpdate = 0;

        public void Awake()
        {
            fallingBoxes.AddIfNotContains(this);

            game = Game.Instance;

            boxTransform = box.transform;
            localPositionBuffer = boxTransform.localPosition;
            startHeight = localPositionBuffer.y;

            boxActivated = 0;
            box.SetActive(false);
            fx.SetActive(false);
        }

        public void OnDestroy()
        {
            fallingBoxes.RemoveIfContains(this);
            Coroutine.KillCoroutines(coroutineHandle);
        }

        public void Update()
        {
            if (game.OnStateRun)
            {
                int boxCount = fallingBoxes.Count;

                // On active une boîte si certaines conditions sont vérifiées (délai entre deux activations et seuil d'activation)
                if (boxActivated < boxCount)
                {
                    // Example: with 2 of 8 boxes active the curve is read at 0.25; if it returns
                    // 3, the next box drops once CurrentPlay passes lastUpdate + 3.
                    if (lastUpdate + activationCurve.Evaluate((float)boxActivated / (float)boxCount) < Time.CurrentPlay)
                    {
                        lastUpdate = Time.CurrentPlay;

                        // The scan starts at a random index and wraps, so the first inactive box
                        // from there is chosen; with 5 boxes and i = 3 it checks 3, 4, 0, 1, 2.
                        int i = Random.Range(0, boxCount);
                        for (int j = 0 ; j < boxCount ; j++)
                        {
                            int id = j + i;
                           
                            if (id >= boxCount)
                                id -= boxCount;

                            if (fallingBoxes[id].activated == false)
                            {
                                fallingBoxes[id].Activate();
                                break;
                            }
                        }
                    }
                }

                // Deplacement vers le bas
                if (activated)
                {
                    // The box falls until it reaches its rest height; the final step can take it a
                    // little below that height before landing is handled.
                    if (boxTransform.localPosition.y > startHeight)
                    {
                        localPositionBuffer.y = boxTransform.localPosition.y - speed * Time.DeltaPlayReal;
                        boxTransform.localPosition = localPositionBuffer;
                    }
                    else
                    {
                        if(!deactivated)
                            Deactivate();
                    }
                }
            }
        }

        private void Activate()
        {
            boxActivated++;
            activated = true;
            deactivated = false;

            box.SetActive(true);
            fx.SetActive(false);

            // The start height is the rest height plus a value drawn from fallingHeight by the
            // Random extension; the speed is drawn the same way from fallingSpeed.
            localPositionBuffer.y = startHeight + fallingHeight.Random();
            boxTransform.localPosition = localPositionBuffer;
            speed = fallingSpeed.Random();

            boxAnimator.SetTrigger("Fall");
        }

        private void Deactivate()
        {
            deactivated = true;
            
            fx.SetActive(true);
            // The handle is kept so OnDestroy can stop the coroutine.
            coroutineHandle = Coroutine.RunCoroutine(DeactivateCoroutine());

            boxAnimator.SetTrigger("Ground");
        }

        /// <summary>
        /// Handle of the running deactivation coroutine.
        /// </summary>
        SmartUnity.CoroutineHandle coroutineHandle;
        IEnumerator<float> DeactivateCoroutine()
        {
            // Every deactivateDelta seconds, while the game is running, the box is tested until it
            // is retired.
            while (activated)
            {
                yield return Coroutine.WaitForSeconds(deactivateDelta);

                // The angle is in degrees, between the camera's forward and the box's position
                // vector from the origin; the box is retired only when Contain places it in
                // deactivateCamAngle, by default 20 to 80.
                if (game.OnStateRun && deactivateCamAngle.Contain(Vector3.Angle(Cores.Cameras.Manager.Camera.transform.forward, boxTransform.position)))
                {
                    // Frees a slot in the shared count so Update may drop another box.
                    boxActivated--;
                    activated = false;
                    box.SetActive(false);
                    break;
                }
            }
        }
    }
}
