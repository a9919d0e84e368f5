/*
 * Manager pools food instances and places them on the planet surface. Start fills the pool with
 * random copies from foods plus one egg copy, then tells the universe that food is loaded.
 * GenerateFoodAtStart scatters up to six foods. Update adds one food at a time while the game
 * runs, creation is not paused, the cap is not reached, and the curve-driven interval has passed.
 * foodInGame rises on each placement and falls in FoodEaten, which Food.Eat calls. Candidate
 * points are rejected if they overlap collision, food or no-food triggers, and the required
 * clearance shrinks after frames that fail.
 */
using Consts;
using Cores;
using Foods.Specials;
using Players;
using Sirenix.OdinInspector;
using SmartUnity;
using System.Collections.Generic;
using Universes;
using UnityEngine;
using UnityEngine.UI;

namespace Foods
{
    public class Manager : MonoBehaviorSingle<Manager>
    {
        private Universe universe;
        private Player player;
        private Core core;
        private Cores.Game game;

        [SerializeField]
        private List<Food> foods = new List<Food>();
        [SerializeField]
        private AnimationCurve foodCreationCurve = null;
        /// <summary>
        /// Fixed pool of foodCreationInstance items, reused whenever Available returns true.
        /// </summary>
        private List<Food> foodInstanciates = new List<Food>();
        /// <summary>
        /// Starts at -1, so the first interval is measured from time -1.
        /// </summary>
        private float lastCreate = -1;
        /// <summary>
        /// Also counts the egg when it is placed; it is capped at foodCreationInstance.
        /// </summary>
        private int foodInGame = 0;
        [SerializeField]
        private int foodCreationInstance = 15;
        /// <summary>
        /// Range passed to Contain against the angle, in degrees, between the camera's forward axis
        /// and the spawn direction.
        /// </summary>
        [SerializeField]
        private Vector2 foodCreationCamAngle = new Vector2(20f, 80f);
        /// <summary>
        /// The clearance starts at y and shrinks toward x as failed frames pile up.
        /// </summary>
        [SerializeField]
        private Vector2 foodCreationCollisionDistanceRange = new Vector2(0.4f, 2f);
        /// <summary>
        /// Number of failed frames after which the clearance reaches x. Example with the defaults:
        /// 4 of 8 failures gives 2 + (0.4 - 2) * 0.5 = 1.2.
        /// </summary>
        [SerializeField]
        private int foodCreationTryToMin = 8;

        private int lastFoodEatenFrame = -1;
        public static int LastFoodEatenFrame
        {
            get { return Instance.lastFoodEatenFrame; }
        }
        public static bool LastFoodEatenOnThisFrame
        {
            // True only during the frame in which FoodEaten last ran.
            get { return Instance.lastFoodEatenFrame == Time.frameCount; }
        }

        private bool pauseCreation = false;

        public static void PauseCreation()
        {
            Manager.Instance.pauseCreation = true;
        }
        public static void UnpauseCreation()
        {
            Manager.Instance.pauseCreation = false;
        }

        private int numberOfTry = 0;
        #region Egg
        [Title("Egg Settings", null, TitleAlignments.Left, true, true)]

        [SerializeField]

        private Food egg = null;
        private Food eggInstanciate = null;
        public static Food Egg => Instance.egg;

        /// <summary>
        /// Set once the egg is placed; the shown code never clears it, so the egg spawns at most
        /// once per manager.
        /// </summary>
        private bool eggActivated = false;

        #endregion

        public void Awake()
        {
            base.Awake();

            game = Cores.Game.Instance;
            core = Core.Instance;
        }
        public void Start()
        {
            universe = Universe.Instance;
            player = Player.Instance;

            for (int i = 0; i < foodCreationInstance; i++)
            {
                // Each slot draws its prefab at random, so the same prefab can repeat.
                foodInstanciates.Add(Instantiate(foods.RandomItem()));
            }

            eggInstanciate = Instantiate(egg);

            // Called only after the pool and the egg copy exist.
            universe.FoodLoaded();
        }
        public static void GenerateFoodAtStart()
        {
            if (!Manager.Instance)
            {
                return;
            }

            int nbOnCone = 6;
            float angle = 0f;
            float angleMin = 25f;
            float angleMax = 70f;
            float coneMin = 0f;
            float coneMax = 90f;
            Vector3 firstDirection = Vector3.right;

            for (int i = 0; i < nbOnCone; i++)
            {
                firstDirection = Vector3.right;
                // Six cones: i 0 to 2 cover the sectors 0-120, 120-240 and 240-360 around the
                // right axis. i 3 to 5 repeat those sectors from the opposite side. Example: i=4
                // gives a sector of 120-240 and the direction -right.
                coneMin = 120f * (i % 3);
                if (i >= 3)
                {
                    firstDirection *= -1;
                }

                coneMax = coneMin + 120f;

                int tryMax = 8;
                while (tryMax-- > 0)
                {
                    float collisionDistance = Manager.Instance.foodCreationCollisionDistanceRange.y;
                    angle = Random.Range(angleMin, angleMax);

                    // Tilts the base direction 25 to 70 degrees around the forward axis, spins it
                    // within the cone sector around the right axis, and scales it to the planet
                    // surface.
                    Vector3 position = Quaternion.AngleAxis(Random.Range(coneMin, coneMax), Vector3.right) * Quaternion.AngleAxis(angle, Vector3.forward) * firstDirection * Manager.Instance.universe.PlanetRadius;

                    // Uses the full clearance y, with no camera or game-state check. A cone with
                    // eight failed tries, or with no free pool item, gets no food.
                    if (Physics.OverlapSphere(position, collisionDistance, Layers.CollisionTrigger.Mask | Layers.FoodTrigger.Mask | Layers.NoFoodTrigger.Mask).Length == 0)
                    {
                        for (int j = 0; j < Manager.Instance.foodCreationInstance; j++)
                        {
                            if (Manager.Instance.foodInstanciates[j].Available())
                            {
                                Food food = Manager.Instance.foodInstanciates[j];
                                Manager.Instance.foodInGame++;
                                food.Initialize(position, Quaternion.AngleAxis(Random.Range(0f, 360f), position) * Quaternion.FromToRotation(Vector3.up, position));
                                // Zero ends the while loop once the food is placed.
                                tryMax = 0;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public void Update()
        {
            if (!pauseCreation && game.OnStateRun && foodInGame < foodCreationInstance && TimeToCreateFood())
            {
                int tryMax = 8;
                while (tryMax-- > 0)
                {
                    // Mathf.Lerp clamps, so beyond foodCreationTryToMin failures the clearance
                    // stays at x.
                    float collisionDistance = Mathf.Lerp(foodCreationCollisionDistanceRange.y, foodCreationCollisionDistanceRange.x, numberOfTry / (float)foodCreationTryToMin);
                    Vector3 position = Random.onUnitSphere * universe.PlanetRadius;
                    if (foodCreationCamAngle.Contain(Vector3.Angle(Cores.Cameras.Manager.Camera.transform.forward, position)) && Physics.OverlapSphere(position, collisionDistance, Layers.CollisionTrigger.Mask | Layers.FoodTrigger.Mask | Layers.NoFoodTrigger.Mask).Length == 0)
                    {
                        lastCreate = Cores.Games.Time.CurrentPlay;
                        numberOfTry = 0;
                        Food food = null;
                        // The egg takes precedence the first time game.Egg and EggScoreRange are
                        // both true.
                        if (!eggActivated && game.Egg && game.EggScoreRange)
                        {
                            food = eggInstanciate;
                            eggActivated = true;
                        }
                        if (food == null)
                        {
                            for (int i = 0; i < foodCreationInstance; i++)
                            {
                                if (foodInstanciates[i].Available())
                                {
                                    food = foodInstanciates[i];
                                    break;
                                }
                            }
                        }

                        // If no pool item is free, nothing is placed, yet lastCreate and
                        // numberOfTry were already reset above.
                        if (food != null)
                        {
                            foodInGame++;
                            food.Initialize(position, Quaternion.AngleAxis(Random.Range(0f, 360f), position) * Quaternion.FromToRotation(Vector3.up, position));
                        }
                        break;
                    }
                }

                // A spawn on the last try also ends with tryMax at zero, so numberOfTry grows
                // here too. It is then reset to zero on the next success.
                if (tryMax <= 0)
                {
                    numberOfTry++;
                }
            }
        }
        public static void FoodEaten()
        {
            if (!Manager.Instance)
            {
                return;
            }
            Manager.Instance.foodInGame--;
            Manager.Instance.lastFoodEatenFrame = Time.frameCount;
        }
        private bool TimeToCreateFood()
        {
            // The interval is FoodMultiplicator times the curve at the current food count.
            // Example: lastCreate 10, multiplier 1 and a curve value of 2 allow creation once play
            // time passes 12.
            return lastCreate + game.FoodMultiplicator * foodCreationCurve.Evaluate(foodInGame) < Cores.Games.Time.CurrentPlay;
        }
    }
}
