/*
 * Builds a segmented player body from prefabs: a head, one body piece per unit of player size and
 * a tail, all parented to this object. Each frame it lays them along the player's path on the
 * planet surface. Start clears the existing children and creates the head, bodies and tail. Update
 * first matches the body count to player.Size, then UpdatePosition samples the path at consecutive
 * indexes offset by deltaStart, projects each sample onto the sphere of the planet radius and aims
 * each part between its neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Players.Skins
{
    public class SkinSegment : Skin
    {
        Transform transformBuffer;

        /// <summary>
        /// Body prefabs, used in turn as bodies are added.
        /// </summary>
        [SerializeField] private List<GameObject> bodies = new List<GameObject>();

        /// <summary>
        /// Bodies created so far, in order from the head to the tail; instantiateBodyTransforms is
        /// kept at the same indexes.
        /// </summary>
        [SerializeField, HideInInspector] List<GameObject> instantiateBodies = new List<GameObject>();
        List<Transform> instantiateBodyTransforms = new List<Transform>();

        [SerializeField, Range(0, 1)] private float headRotationCorrection = 0;
        [SerializeField] GameObject head;
        [SerializeField, HideInInspector] GameObject instantiateHead;
        Transform instantiateHeadTransform;
        [SerializeField] GameObject tail;
        [SerializeField, HideInInspector] GameObject instantiateTail;
        Transform instantiateTailTransform;
        /// <summary>
        /// Snowman spawns its prop at this transform.
        /// </summary>
        public Transform InstantiateTailTransform => instantiateTailTransform;

        /// <summary>
        /// Planet radius cached in Start; every sampled path point is pushed out to this distance
        /// from the origin.
        /// </summary>
        float universPlanetRadius;

        public void Start()
        {
            base.Start();

            transformBuffer = transform;
            universPlanetRadius = universe.PlanetRadius;

            // All children are collected first and then destroyed, so the rebuild starts from an
            // empty hierarchy.
            var allObjetToDestroy = new List<GameObject>();
            for (int i = 0; i < transformBuffer.childCount; i++)
                allObjetToDestroy.Add(transformBuffer.GetChild(i).gameObject);
            for (int i = 0; i < allObjetToDestroy.Count; i++)
                Destroy(allObjetToDestroy[i]);

            // The references are cleared so the null guards in the Instanciate methods create
            // fresh parts.
            instantiateHead = null;
            instantiateHeadTransform = null;

            instantiateBodies.Clear();
            instantiateBodyTransforms.Clear();
            instantiateTail = null;
            instantiateTailTransform = null;

            InstanciateHead();
            InstanciateBodies();
            InstanciateTail();
        }

        public void Update()
        {
            // The body count is matched to the player size before positioning, so UpdatePosition
            // loops over the current bodies.
            InstanciateBodies();
            UpdatePosition();
        }

        /// <summary>
        /// For a zero vector the division yields NaN components, while Vector3.normalized would
        /// return zero.
        /// </summary>
        static Vector3 OptimizedNormalize(Vector3 _Vector)
        {
            var _Magnitude = Mathf.Sqrt(_Vector.x * _Vector.x + _Vector.y * _Vector.y + _Vector.z * _Vector.z);
            _Vector.x /= _Magnitude;
            _Vector.y /= _Magnitude;
            _Vector.z /= _Magnitude;
            return _Vector;
        }

        /// <summary>
        /// The path is sampled at bodyCount + 2 indexes, 1 + i + deltaStart: the bodies use pts[0]
        /// to pts[bodyCount - 1], the tail sits at pts[bodyCount], and pts[bodyCount + 1] is only
        /// used to aim the tail. Example: with 3 bodies and deltaStart 0, path indexes 1 to 5 are
        /// used.
        /// </summary>
        void UpdatePosition()
        {
            int pointId = 0;

            var currentTransform = transformBuffer;
            var currentPos = transformBuffer.position;
            var lastPos = currentPos;

            // The head sits exactly at this object's position.
            instantiateHeadTransform.position = currentPos;
            currentTransform = instantiateHeadTransform;
            pointId++;

            var indexs = new List<float>();
            int bodyCount = instantiateBodies.Count;

            for (int i = 0; i < bodyCount + 2; i++)
            {
                indexs.Add(pointId + i + deltaStart);
            }

            // These are the path points from the player's Path for those indexes, before they are
            // projected onto the planet.
            var pts = player.Path.GetPointsSize(indexs, true);

            for (int i = 0; i < bodyCount; i++)
            {
                var currentPartTrans = instantiateBodyTransforms[i];

                var pos = OptimizedNormalize(pts[pointId - 1]);
                pos.x *= universPlanetRadius;
                pos.y *= universPlanetRadius;
                pos.z *= universPlanetRadius;

                currentPartTrans.position = pos;

                // The target is the part ahead's position plus (current - next), so the part at
                // currentPos faces along the direction from the next part to the part ahead. The
                // head, which has nothing ahead of it, faces away from the first body. Up is
                // currentPos, the outward normal with the planet at the origin.
                lastPos.x += currentPos.x - pos.x;
                lastPos.y += currentPos.y - pos.y;
                lastPos.z += currentPos.z - pos.z;
                currentTransform.LookAt(lastPos, currentPos);
                // The head's rotation is blended toward this object's rotation: 0 keeps the path
                // heading, 1 copies this object's rotation.
                if (i == 0 && headRotationCorrection != 0)
                    currentTransform.rotation = Quaternion.Lerp(currentTransform.rotation, transformBuffer.rotation, headRotationCorrection);
                currentTransform = currentPartTrans;
                lastPos = currentPos;
                currentPos = pos;

                pointId++;
            }

            var lastTransform = instantiateTailTransform;
            // The tail goes to pts[bodyCount], and the last body (or the head when there are no
            // bodies) aims the same way, using the tail as its next part.
            lastTransform.position = OptimizedNormalize(pts[pointId - 1]) * universPlanetRadius;
            var dirLastTarget = lastPos - lastTransform.position;
            currentTransform.LookAt(currentPos + dirLastTarget, currentPos);


            // The tail faces away from the extra sample beyond it, with up along its own position.
            var lastTailPos = OptimizedNormalize(pts[pointId]) * universPlanetRadius;
            var dirLast = currentPos - lastTailPos;
            lastTransform.LookAt(lastTransform.position + dirLast, lastTransform.position);
        }

        private void InstanciateHead()
        {
            if (instantiateHead == null && head != null)
            {
                instantiateHead = Instantiate(head, transformBuffer);
                instantiateHeadTransform = instantiateHead.transform;
            }
        }
        private void InstanciateBodies()
        {
            // Does nothing when the counts already match or when no body prefabs are set.
            if (instantiateBodies.Count != player.Size && bodies.Count != 0)
            {
                if (instantiateBodies.Count < player.Size)
                {
                    while (instantiateBodies.Count < player.Size)
                    {
                        // The prefab is chosen round-robin: with prefabs A and B the bodies go A,
                        // B, A, B.
                        GameObject go = Instantiate(bodies[instantiateBodies.Count % bodies.Count], transformBuffer);
                        instantiateBodies.Add(go);
                        instantiateBodyTransforms.Add(go.transform);

                        // Only the first body, right behind the head, has its capsule collider
                        // switched off.
                        if (instantiateBodies.Count == 1)
                        {
                            var collidor = go.GetComponentInChildren<CapsuleCollider>();
                            if (collidor)
                                collidor.enabled = false;
                        }
                    }
                    return;
                }

                // When shrinking, bodies are removed from the tail end, last created first.
                while (instantiateBodies.Count > player.Size)
                {
                    Destroy(instantiateBodies[instantiateBodies.Count - 1]);
                    instantiateBodies.RemoveAt(instantiateBodies.Count - 1);
                    instantiateBodyTransforms.RemoveAt(instantiateBodyTransforms.Count - 1);
                }
            }
        }
        private void InstanciateTail()
        {
            if (instantiateTail == null && tail != null)
            {
                instantiateTail = Instantiate(tail, transformBuffer);
                instantiateTailTransform = instantiateTail.transform;
            }
        }
    }
}
