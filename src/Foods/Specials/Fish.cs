/*
 * Fish moves a fish over a sphere centred on the world origin, alternating between two states. Go
 * rotates it around the origin about its own right axis toward a point angleMove degrees ahead. Go
 * ends when the fish is within 0.5 units of that point or timeMove runs out. Turn spins it about
 * its own up axis, in a random direction, for a random time from timeRotationRange. ChangeState
 * picks Turn by chance (forceRotationRandom) or when the point ahead overlaps collision or food
 * triggers; otherwise it picks Go.
 */
using Consts;
using Cores.Games;
using Universes;
using UnityEngine;
using Time = Cores.Games.Time;

namespace Foods.Specials
{
    public class Fish : MonoBehaviour
    {
        [SerializeField]
        private float factorMove = 5f;
        /// <summary>
        /// Recomputed in Start as atan(factorMove / planetRadius) in degrees. Example: factorMove 5
        /// on a radius of 5 gives 45.
        /// </summary>
        private float angleMove = 5f;
        [SerializeField]
        private float radiusMove = 1f;
        [SerializeField]
        private float speed = 1f;
        [SerializeField]
        private float maxTimeMove = 1f;
        [SerializeField]
        private float speedRotation = 1f;
        [SerializeField]
        private Vector2 timeRotationRange = Vector2.zero;
        [SerializeField]
        [Range(0f, 1f)]
        private float forceRotationRandom = 0.2f;

        private Vector3 positionToGo = Vector3.zero;
        private float timeMove= 1f;

        private int rotationDirection = 1;
        private float timeRotation = 1f;
        private Transform m_transform;

        private States state = States.Go;

        /// <summary>
        /// Draws roughly the area that ChangeState checks for obstacles ahead.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.TransformPoint(0f, 0f, factorMove), radiusMove);
        }

        public void Awake()
        {
            m_transform = transform;
        }
        public void Start()
        {
            float planetRadius = Universe.Instance.PlanetRadius;
            angleMove = Mathf.Atan(factorMove / planetRadius) * Mathf.Rad2Deg;
        }
        /// <summary>
        /// OnEnable runs before Start, so the first ChangeState uses the default angleMove of 5.
        /// </summary>
        public void OnEnable()
        {
            RandomRotationDirection();
            ChangeState();
        }
        public void Update()
        {
            switch (state)
            {
                case States.Go: //GO
                    if (timeMove > 0f)
                    {
                        // A squared distance of 0.25 means the fish stops within 0.5 units of the
                        // target.
                        if ((m_transform.position - positionToGo).sqrMagnitude > 0.25f)
                        {
                            timeMove -= Time.Delta;
                            // The step is speed*Delta*10 degrees per frame; Time here means
                            // Cores.Games.Time.
                            m_transform.RotateAround(Vector3.zero, transform.right, speed * Time.Delta * 10f);
                            return;
                        }
                    }
                    // A new turn direction is drawn before each change, so the next Turn can go
                    // either way.
                    RandomRotationDirection();
                    ChangeState();
                    break;
                case States.Turn: //TURN
                    if (timeRotation > 0f)
                    {
                        timeRotation -= Time.Delta;
                        // The turn goes the way rotationDirection picked.
                        m_transform.RotateAround(Vector3.zero, transform.up, rotationDirection * speedRotation * Time.Delta * 10f);
                    }
                    else
                    {
                        ChangeState();
                    }
                    break;
            }
        }
        private void RandomRotationDirection()
        {
            rotationDirection = Random.value > 0.5f ? 1 : -1;
        }
        private void ChangeState()
        {
            // The point ahead is the current position rotated angleMove degrees around the fish's
            // right axis.
            Vector3 goPosition = Quaternion.AngleAxis(angleMove, transform.right) * m_transform.position;

            if (Random.value <= forceRotationRandom || Physics.CheckSphere(goPosition, radiusMove, Layers.CollisionTrigger.Mask | Layers.FoodTrigger.Mask))
            {
                timeRotation = timeRotationRange.Random();
                state = States.Turn;
            }
            else
            {
                timeMove = maxTimeMove;
                positionToGo = goPosition;
                state = States.Go;
            }
        }

        private enum States
        {
            Go,
            Turn
        }
    }
}
