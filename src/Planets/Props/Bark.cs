/*
 * Rotates a prop around the world origin while the game runs, and stops it whenever a periodic box
 * check finds a collision or food trigger at its detection area. Checks are staggered: each bark
 * seeds its countdown with its creation index, so barks created together probe on different
 * frames.
 */
using UnityEngine;
using Cores;
using Cores.Games;
using SmartUnity;
using Players;
using Foods;
using Time = Cores.Games.Time;

namespace Planets.Props
{
    public class Bark : MonoBehaviour
    {
        Game game;

        Transform m_transform;

        [SerializeField] float rotationSpeed = 1;
        [SerializeField] Vector3 rotationAxis;

        [SerializeField] int detectionEachFrame = 5;
        [SerializeField] Vector3 detectionCenter;
        [SerializeField] Vector3 detectionHalfSize;

        /// <summary>
        /// Frames left before the next box check; seeded from the live bark count in Awake, so the
        /// first bark checks at once and the next one a frame later.
        /// </summary>
        int detectionIn = 0;

        /// <summary>
        /// Count of live barks, shared by all instances and used only to offset each new bark's
        /// first check.
        /// </summary>
        static int numberOfBarks = 0;

        /// <summary>
        /// Result of the last box check; a bark stays still until its first check finds the box
        /// empty.
        /// </summary>
        bool move = false;

        public void Awake()
        {
            game = Game.Instance;

            m_transform = this.transform;

            detectionIn = numberOfBarks;
            numberOfBarks++;
        }

        public void OnDestroy()
        {
            numberOfBarks--;
        }

        public void Update()
        {
            // Each frame the bark turns rotationSpeed * Delta * 10 degrees about rotationAxis
            // through the origin, e.g. speed 1 at a Delta of 0.02 gives 0.2 degrees.
            if(game.OnStateRun)
                if(move)
                    m_transform.RotateAround(Vector3.zero, rotationAxis, rotationSpeed * Time.Delta * 10);

        }

        public void LateUpdate()
        {
            if (game.OnStateRun)
            {
                // On frames where food was eaten, the countdown is frozen and no check runs.
                if (!Foods.Manager.LastFoodEatenOnThisFrame)
                {
                    detectionIn--;
                    if (detectionIn < 0)
                    {
                        // With the default detectionEachFrame of 5, the countdown runs 5 down to
                        // -1, so the box is probed once every six counted frames.
                        detectionIn = detectionEachFrame;
                        // The box is centred at detectionCenter in local space and turned with the
                        // bark; any overlap on the collision or food trigger layers halts
                        // movement.
                        if (Physics.CheckBox(m_transform.TransformPoint(detectionCenter), detectionHalfSize, m_transform.rotation, Consts.Layers.CollisionTrigger.Mask | Consts.Layers.FoodTrigger.Mask))
                        {
                            move = false;
                        }
                        else
                        {
                            move = true;
                        }
                    }
                }


            }
        }
    }
}
