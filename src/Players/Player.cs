/*
 * Moves the player around the world origin each frame, turns it from controller input and records
 * its trail into a Path. During the run state it tests two overlap spheres: one ends the game, the
 * other eats food, grows size and triggers score comments. The powers drive it from outside
 * through SpeedMoveFactorDesired, SpeedRotationFactorDesired and DeadMoveFade, which only store
 * fade state that Update then applies. Awake caches singletons and sibling components, and Start
 * builds the initial trail. GameRewind replays the last rewindDistance of the trail backward
 * through iTween callbacks before handing control back.
 */
using UnityEngine;
using SmartUnity;
using System.Collections.Generic;
using Universes;
using Cores.Datas;
using Cores.Games;
using Sirenix.OdinInspector;
using static Utils.Behaviours.Comment;
using Cores;
using Cores.Saves;
using Foods;
using DeathColliders;
using Consts;
using Confettis;
using Ambiants;
using Menus;
using Time = Cores.Games.Time;
using Universe = Universes.Universe;
using Data = Cores.Datas.Data;

namespace Players
{
    /// <summary>
    /// Singleton holding reference to the main player.
    /// </summary>
    [SelectionBase, DisallowMultipleComponent]
    public class Player : DEPRECATEDSingleMonoBehavior<Player>
    {
        private Universe universe;
        private Core core;
        private Cores.Game game;
        private PlayerComponents.Manager playerComponentsManager;
        private Transform m_transform;

        private Power power;
        private Path path;
        private Skin skin;

        private int size;

        private float rotationControl;

        /// <summary>
        /// Play time of the previous food; starting at negative infinity makes the first food eaten
        /// always begin a chain of 1, since negative infinity plus 1 is never greater than the
        /// current time.
        /// </summary>
        private float lastFoodEated = Mathf.NegativeInfinity;
        /// <summary>
        /// Count of foods eaten less than one second apart, passed to game.EatFood and shown as an
        /// xN comment.
        /// </summary>
        private int foodChain = 1;

        [Space, Header("Movement")]
        [SerializeField] private float speed = 4;
        [SerializeField] private float speedRotation = 16;

        /// <summary>
        /// Current multiplier on forward speed. The fields below hold one fade from
        /// speedMoveFactorFadeStart to speedMoveFactorDesired, timed from
        /// speedMoveFactorFadeTimeStart over speedMoveFactorFadeDuration.
        /// </summary>
        private float speedMoveFactor = 1;
        private bool speedMoveFactorFade = false;
        private float speedMoveFactorDesired = 1;
        private float speedMoveFactorFadeDuration = 0f;
        private float speedMoveFactorFadeStart = 1;
        private float speedMoveFactorFadeTimeStart = 0;

        /// <summary>
        /// Same fade scheme as the move factor, applied to turning speed.
        /// </summary>
        private float speedRotationFactor = 1;
        private bool speedRotationFactorFade = false;
        private float speedRotationFactorDesired = 1;
        private float speedRotationFactorFadeDuration = 0f;
        private float speedRotationFactorFadeStart = 1;
        private float speedRotationFactorFadeTimeStart = 0;

        /// <summary>
        /// When false, overlapping a collision trigger still sets inCollision but no longer kills
        /// the player.
        /// </summary>
        private bool collisionActivate = true;

        [Space, Header("Collision Collider (Blue)")]
        [SerializeField] private float collisionCenter = 0.2f;
        [SerializeField] private float collisionRadius = 0.45f;

        private bool inCollision;

        /// <summary>
        /// Death slide state set by DeadMoveFade and read only in the death states of Update.
        /// </summary>
        private bool deadMoveFade = false;
        private float deadMoveFadeDuration;
        private float deadMoveFadeTimeStart;

        [Space, Header("Food Collider (Red)")]
        [SerializeField] private float foodCenter = 0.75f;
        [SerializeField] private float foodRadius = 0.55f;

        private bool eggEated;
        /// <summary>
        /// Default reward; replaced by Cores.Game.EggEatedCoin() when an egg is eaten, and exposed
        /// through EggEatedCoin only after that.
        /// </summary>
        private int eggEatedCoin = 25;

        /// <summary>
        /// Seconds the input has been held past 0.1; once this exceeds
        /// game.ControlHoldMinToStartPlay, startPlay latches true.
        /// </summary>
        private float controlHold;
        private bool startPlay;
        /// <summary>
        /// Infinity until startPlay latches, then the Time.Current of that moment.
        /// </summary>
        private float startPlayAt = Mathf.Infinity;

        private System.Action rewindCallback;
        /// <summary>
        /// Trail length kept beyond the body for rewinding; PathSizeMax adds it, and GameRewind
        /// slides this far back along the path.
        /// </summary>
        private float rewindDistance = 10f;

        private Cores.Cameras.CameraGame cameraGame;

        public PlayerComponents.Manager PlayerComponentsManager => playerComponentsManager;

        public Power Power => power;
        public bool HasPower => power != null;
        public Path Path => path;

        public Skin Skin => skin;

        public int Size => size;

        public float RotationControl => rotationControl;

        public float SpeedMoveFactor => speedMoveFactor;

        /// <summary>
        /// Starts a fade of speedMoveFactor from its current value to the target over the given
        /// seconds; Update performs it. A new call restarts from wherever the factor is now. A zero
        /// duration divides to infinity or NaN in Update, both of which fail the advancement &gt; 0
        /// test, so the next idle, start or run frame snaps straight to the target.
        /// </summary>
        public void SpeedMoveFactorDesired(float _speedMoveFactorDesired, float _speedMoveFactorFadeDuration)
        {
            speedMoveFactorFade = true;
            speedMoveFactorDesired = _speedMoveFactorDesired;
            speedMoveFactorFadeDuration = _speedMoveFactorFadeDuration;
            speedMoveFactorFadeStart = speedMoveFactor;
            speedMoveFactorFadeTimeStart = Time.Current;
        }

        public float SpeedRotationFactor => speedRotationFactor;

        /// <summary>
        /// Same as SpeedMoveFactorDesired, for the turning factor.
        /// </summary>
        public void SpeedRotationFactorDesired(float _speedRotationFactorDesired, float _speedRotationFactorFadeDuration)
        {
            speedRotationFactorFade = true;
            speedRotationFactorDesired = _speedRotationFactorDesired;
            speedRotationFactorFadeDuration = _speedRotationFactorFadeDuration;
            speedRotationFactorFadeStart = speedRotationFactor;
            speedRotationFactorFadeTimeStart = Time.Current;
        }

        public void CollisionActivate(bool _collisionActivate)
        {
            collisionActivate = _collisionActivate;
        }

        public bool InCollision => inCollision;

        /// <summary>
        /// World-space center of the blue death sphere: half a unit above the player's origin and
        /// collisionCenter forward.
        /// </summary>
        private Vector3 collisionCenterPosition
        {
            get => m_transform.TransformPoint(new Vector3(0, 0.5f, collisionCenter));
        }
        public Vector3 CollisionCenterPosition => collisionCenterPosition;

        public float CollisionRadius => collisionRadius;

        /// <summary>
        /// Starts a linear slowdown of forward motion from full speed to zero over the given
        /// seconds; it is applied only while the game is in a death state.
        /// </summary>
        public void DeadMoveFade(float _deadMoveFadeDuration)
        {
            deadMoveFade = true;
            deadMoveFadeDuration = _deadMoveFadeDuration;
            deadMoveFadeTimeStart = Time.Current;
        }

        public bool EggEated => eggEated;

        /// <summary>
        /// Zero until an egg has been eaten; nothing in this class clears eggEated.
        /// </summary>
        public int EggEatedCoin => eggEated ? eggEatedCoin : 0;

        public bool StartPlay => startPlay;

        public float StartPlayAt => startPlayAt;

        #region Unity methods

        /// <summary>
        /// Draws both spheres from transform rather than m_transform, because m_transform is only
        /// assigned in Awake and may be unset when the editor draws gizmos.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            //Collision drawning
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.TransformPoint(new Vector3(0, 0.5f, collisionCenter)), collisionRadius);

            //Food drawning
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.TransformPoint(new Vector3(0, 0.5f, foodCenter)), foodRadius);
        }

        /// <summary>
        /// Hides the base Awake with new and calls it first. It then caches singletons and the
        /// sibling Skin and Power, so Power is null when no Power component is attached, which
        /// HasPower reports.
        /// </summary>
        public new void Awake()
        {
            base.Awake();
            core = Core.Instance;
            game = Cores.Game.Instance;
            playerComponentsManager = PlayerComponents.Manager.Instance;
            skin = GetComponent<Skin>();
            power = GetComponent<Power>();
            m_transform = transform;
        }

        /// <summary>
        /// Size must be set before PathCreateInitial because PathSizeMax depends on it, and
        /// universe.PlayerLoaded is called only once the trail exists.
        /// </summary>
        public void Start()
        {
            universe = Universe.Instance;
            size = game.PlayerSizeStart;
            path = new Path(game.PathMagnitudeSave);
            PathCreateInitial();
            universe.PlayerLoaded();
        }

        public void Update()
        {
            //------------------------ Idle - Start - Run -------------------------//
            if (game.OnStateIdle || game.OnStateOnStart || game.OnStateRun)
            {
                // Fade progress counts down from 1 to 0, and Lerp from desired to start moves the
                // factor away from the start value toward the target. Example: start 1, target 3,
                // duration 0.05, 0.025 s in: advancement is 0.5, which gives 2.
                if (speedMoveFactorFade)
                {
                    float advancement = 1f - (Time.Current - speedMoveFactorFadeTimeStart) / speedMoveFactorFadeDuration;
                    if (advancement > 0)
                    {
                        speedMoveFactor = Mathf.Lerp(speedMoveFactorDesired, speedMoveFactorFadeStart, advancement);
                    }
                    else
                    {
                        speedMoveFactor = speedMoveFactorDesired;
                        speedMoveFactorFade = false;
                    }
                }

                // Same countdown as the move factor, applied to turning.
                if (speedRotationFactorFade)
                {
                    float advancement = 1f - (Time.Current - speedRotationFactorFadeTimeStart) / speedRotationFactorFadeDuration;
                    if (advancement > 0)
                    {
                        speedRotationFactor = Mathf.Lerp(speedRotationFactorDesired, speedRotationFactorFadeStart, advancement);
                    }
                    else
                    {
                        speedRotationFactor = speedRotationFactorDesired;
                        speedRotationFactorFade = false;
                    }
                }

                //Advance move
                m_transform.RotateAround(Vector3.zero, m_transform.right, speed * game.ScoreSpeedFactor * speedMoveFactor * Time.Delta * 10f);

                // The forward step just above turns the player about the world origin on its own
                // right axis by speed × ScoreSpeedFactor × speedMoveFactor × Time.Delta × 10
                // degrees, e.g. 4 × 1 × 1 × 0.02 × 10 = 0.8. The input read here feeds both the
                // hold check and the turn below.
                rotationControl = Controllers.Controller.CharacterRotation();

                if (!startPlay)
                {
                    // Only input magnitude above 0.1 counts as held, and any frame at or under it
                    // resets the hold, so the hold must be continuous. It accumulates
                    // UnityEngine's deltaTime, not the game Time.
                    if (Mathf.Abs(rotationControl) > 0.1f)
                    {
                        controlHold += UnityEngine.Time.deltaTime;
                    }
                    else
                    {
                        controlHold = 0;
                    }
                    if (controlHold > game.ControlHoldMinToStartPlay)
                    {
                        // Latches once; nothing in this class sets startPlay back to false.
                        startPlay = true;
                        startPlayAt = Time.Current;
                    }
                }

                //Turn control
                m_transform.RotateAround(Vector3.zero, m_transform.up, rotationControl * speedRotation * game.ScoreSpeedFactor * speedRotationFactor * Time.Delta * 10f);

                //Path add point
                path.AddPoint(m_transform.position);
                // Each new position is appended, then RemovePointSize is given PathSizeMax, the
                // same bound used to build the initial trail.
                path.RemovePointSize(PathSizeMax());

                
                // Overlaps, death and eating happen only in the run state; in idle and start the
                // player moves and records its trail without them.
                if (game.OnStateRun)
                {
                    //Overlap
                    Collider[] colliderRes = Physics.OverlapSphere(collisionCenterPosition, collisionRadius, Consts.Layers.CollisionTrigger.Mask);
                    // The food sphere sits further forward (foodCenter) than the death sphere,
                    // with its own radius and layer mask.
                    Collider[] foodRes = Physics.OverlapSphere(m_transform.TransformPoint(new Vector3(0, 0.5f, foodCenter)), foodRadius, Consts.Layers.FoodTrigger.Mask);
                    // Set from the overlap even when collisions are disabled, so InCollision still
                    // reports contact.
                    inCollision = colliderRes.Length > 0;

                    //Death ?
                    if (collisionActivate && inCollision)
                    {
                        // Death wins over eating, so no food is taken in a colliding frame. Only
                        // the first overlapping collider is handed to DeathCollider.Collide.
                        game.DeathGame();
                        DeathColliders.DeathCollider.Collide(colliderRes[0], this, collisionCenterPosition);
                    }
                    //Eat food
                    else if (foodRes.Length > 0)
                    {
                        //Size
                        size += Data.SizeGrowBy;

                        //Food chain
                        if (lastFoodEated + 1f > Time.CurrentPlay)
                        {
                            // Food within one second of play time of the previous food extends the
                            // chain: eaten at 10.0 and then 10.6 gives 2, then 11.8 resets it to
                            // 1.
                            foodChain++;
                        }
                        else
                        {
                            foodChain = 1;
                        }
                        lastFoodEated = Time.CurrentPlay;

                        //Checks
                        bool highscoreBeaten = game.EatFood(foodChain);
                        // EatFood receives the updated chain, and CheckLevel runs after it; the
                        // two results choose which comment is shown below.
                        bool levelUp = game.CheckLevel();
                        // Only the first food collider is consumed per frame, and it must carry a
                        // Food component.
                        Food food = foodRes[0].GetComponent<Food>();
                        food.Eat();

                        //Egg eated
                        if (food.Egg)
                        {
                            eggEated = true;
                            // The coin reward is drawn at the moment the egg is eaten and
                            // overwrites the default.
                            eggEatedCoin = Cores.Game.EggEatedCoin();

                        }

                        // Comments are exclusive and go in priority order: highscore, level up,
                        // egg, then a chain above 1. A plain single food shows none.
                        if (highscoreBeaten)
                        {
                            Menus.Game.Comment(CommentTypes.Highscore, food.transform.position, core.CurrentUniverse.UniversData.UiColorElementary);
                            Confetti.Play();
                            game.PlayHighscoreShake(0f);
                        }
                        else if (levelUp)
                        {
                            // The level text is Level × 10, e.g. level 3 shows +30; the same text
                            // appears again 0.15 s later in the food's color.
                            Menus.Game.Comment(CommentTypes.SpeedUp, food.transform.position, core.CurrentUniverse.UniversData.UiColorElementary, "+" + (game.Level * 10).ToString());
                            SmartUnity.Coroutine.WaitAndRun(0.15f, () =>
                            {
                                Menus.Game.Comment(CommentTypes.Multiplicator, food.transform.position, food.Color, "+" + (game.Level * 10).ToString());
                            });
                        }
                        else if (food.Egg)
                        {
                            Menus.Game.Comment(CommentTypes.Egg, food.transform.position, food.Color);
                        }
                        else if (foodChain > 1)
                        {
                            Menus.Game.Comment(CommentTypes.Multiplicator, food.transform.position, food.Color, "x" + foodChain);
                        }

                        playerComponentsManager.Eat();
                    }
                }
            }

            //------------------------ Death -------------------------//
            if (game.OnStateOnDeath || game.OnStateDeath)
            {
                // Slide after death: forward motion is scaled by the remaining fraction, so with a
                // 1 s fade, 0.25 s in it moves at 0.75 of base speed. It ignores speedMoveFactor
                // and turning, and the trail keeps recording while sliding.
                if (deadMoveFade)
                {
                    float advancement = 1f - (Time.Current - deadMoveFadeTimeStart) / deadMoveFadeDuration;

                    if (advancement <= 0f)
                        deadMoveFade = false;
                    else
                    {
                        //Advance move
                        m_transform.RotateAround(Vector3.zero, m_transform.right, advancement * speed * game.ScoreSpeedFactor * Time.Delta * 10f);
                        path.AddPoint(m_transform.position);
                        path.RemovePointSize(PathSizeMax());
                    }
                }
            }
        }

        #endregion

        #region Path methods

        /// <summary>
        /// Builds a trail behind the spawn point so the body has length before any movement.
        /// Starting at the player, each point is the previous one rotated backward about the
        /// player's right axis by an angle computed from PathMagnitudeSave and PlanetRadius, until
        /// the summed step lengths reach PathSizeMax. The list is reversed so the farthest point is
        /// added first and the player's position last.
        /// </summary>
        private void PathCreateInitial()
        {
            List<Vector3> list = new List<Vector3>();

            float pathSizeMax = PathSizeMax();
            float length = 0;
            list.Add(m_transform.position);
            Quaternion rotation = Quaternion.AngleAxis(-(2f * Mathf.Asin(game.PathMagnitudeSave / 2 / universe.PlanetRadius)), m_transform.right);

            while (length < pathSizeMax)
            {
                Vector3 newPoint = rotation * list.LastItem();
                length += (list.LastItem() - newPoint).magnitude;
                list.Add(newPoint);
            }
            list.Reverse();
            foreach (Vector3 newPoint in list)
            {
                path.AddPoint(newPoint);
            }
        }

        /// <summary>
        /// Trail length to keep: body size plus Data.SizeExtra plus the 10-unit rewind margin, e.g.
        /// size 5 needs 15 + SizeExtra.
        /// </summary>
        private float PathSizeMax() => size + Data.SizeExtra + rewindDistance;

        #endregion

        #region Game methods

        public void GameStart()
        {
            playerComponentsManager.Run();
        }

        /// <summary>
        /// Puts components in run mode, then tweens a value from 0 to rewindDistance over _duration
        /// with quartic in-out easing. iTween calls RewindOnUpdate and RewindOnComplete by name as
        /// messages on this GameObject, so renaming them breaks the rewind. _callback fires only on
        /// completion.
        /// </summary>
        public void GameRewind(float _duration, System.Action _callback)
        {
            playerComponentsManager.Run();
            rewindCallback = _callback;
            cameraGame = Cores.Cameras.Manager.GetManagedCamera<Cores.Cameras.CameraGame>(Cores.Cameras.Manager.Modes.Game);

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f
                , "to", rewindDistance
                , "time", _duration
                , "easetype", iTween.EaseType.easeInOutQuart
                , "onupdate", "RewindOnUpdate"
                , "oncomplete", "RewindOnComplete"));
        }

        /// <summary>
        /// Places the player at path.GetPointSize(_value) and orients it from the point at _value +
        /// 0.5 toward the current one. The position vector, which points away from the world
        /// origin, is used as up. Skin and the game camera get the same offset.
        /// </summary>
        private void RewindOnUpdate(float _value)
        {
            m_transform.position = path.GetPointSize(_value);
            Vector3 direction = m_transform.position - path.GetPointSize(_value + 0.5f);
            m_transform.rotation = Quaternion.LookRotation(direction, m_transform.position);
            skin.DeltaStart(_value);
            cameraGame.RewindOnPathPoint(_value);
        }

        /// <summary>
        /// Drops rewindDistance from the path start, appends the current position and clears the
        /// Skin and camera offsets. It also resets the chain timer, chain and input, so play
        /// resumes fresh before the callback runs.
        /// </summary>
        private void RewindOnComplete()
        {
            path.RemovePointAtStart(rewindDistance);
            path.AddPoint(m_transform.position);
            skin.DeltaStart(0);
            cameraGame.RewindOnPathPoint(0);
            lastFoodEated = Mathf.NegativeInfinity;
            rotationControl = 0; 
            foodChain = 1;
            rewindCallback?.Invoke();
        }

        /// <summary>
        /// Back to idle; clears the food chain but not size, startPlay or eggEated.
        /// </summary>
        public void GameReset()
        {
            playerComponentsManager.Idle();

            lastFoodEated = Mathf.NegativeInfinity;
            foodChain = 1;
        }

        #endregion

        #region Size methods

        /// <summary>
        /// Applies the change only if size stays above zero: size 3 with -2 gives 1, while -3 or -5
        /// is ignored.
        /// </summary>
        public void IncrementSize(int _value)
        {
            if(size + _value> 0) 
            size += _value;
        }

        /// <summary>
        /// Unlike IncrementSize, sets the value without any bound.
        /// </summary>
        public void SetSize(int _value)
        {
            size = _value;

        }

        #endregion

        #region Debug

        /// <summary>
        /// Inspector button that draws the current trail; it does nothing before Start creates the
        /// path.
        /// </summary>
        [Title("Debug", titleAlignment: TitleAlignments.Left)]
        [Button]
        public void DrawPath() { if (path != null) path.Draw(Color.white, 0.5f); }

        #endregion
    }
}
