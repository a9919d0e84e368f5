/*
 * Reveals hidden tutorial objects once the game score reaches scoreToReach. Every updateEach
 * seconds it checks each remaining object against the main camera's forward direction. An object
 * that lies roughly ahead is shown and removed from the list, and Eated is called on each Food
 * found on a FoodTrigger collider within foodCollisionRadius of it. The component disables itself
 * once the list is empty.
 */
using System.Collections.Generic;
using Foods;
using SmartUnity;
using UnityEngine;

namespace Utils.Behaviours {
    public class TutorialObject : MonoBehaviour {
        [SerializeField]
        private List<GameObject>  gameObjects = new List<GameObject>();
        [SerializeField]
        private float             updateEach = 0.5f;
        [SerializeField]
        [Range(-1f, 1f)]
        private float             angleFactorMin = 0.5f;
        [SerializeField]
        private float             foodCollisionRadius = 2f;
        [SerializeField]
        private int scoreToReach = 5;

        private Cores.Game        game;

        /// <summary>
        /// Countdown to the next check; it starts at 0, so the first check runs on the first frame
        /// the score qualifies.
        /// </summary>
        private float             updateEachRemining;

        public void Awake() {
            game = Cores.Game.Instance;
        }

        public void Start() {
            foreach (GameObject g in gameObjects)
                g.SetActive(false);
        }

        public void Update() {
            if (game.Score >= scoreToReach) {
                updateEachRemining -= Time.deltaTime;
                if (updateEachRemining < 0f) {
                    updateEachRemining = updateEach;
                    Vector3 forward = Camera.main.transform.forward;
                    for (int i = 0; i < gameObjects.Count; i++)
                    {
                        GameObject g = gameObjects[i];
                        // Compares the direction from the world origin to the object with the unit
                        // camera forward, so the dot is the cosine of the angle between them; 0.5
                        // means within 60 degrees.
                        if (Vector3.Dot(g.transform.position.normalized, forward) > angleFactorMin) {
                            g.SetActive(true);
                            gameObjects.RemoveAt(i);
                            // Steps back so the element that shifted into slot i is not skipped.
                            i--;
                            Collider[] colliders = Physics.OverlapSphere(
                                    g.transform.position,
                                    foodCollisionRadius,
                                    Consts.Layers.FoodTrigger.Mask
                            );
                            foreach (Collider collider in colliders) {
                                Food food = collider.GetComponent<Food>();
                                if (food)
                                    food.Eated();
                            }
                        }
                    }
                    // Stops Update once every object has been revealed.
                    if (gameObjects.Count <= 0)
                        enabled = false;
                }
            }
        }

        public void Reset() {
        }
    }
}
