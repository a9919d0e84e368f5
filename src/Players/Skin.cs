/*
 * Base for player visuals: it caches the player and universe at Start and stores the rewind offset
 * that Player passes through DeltaStart, for subclasses to use.
 */
using UnityEngine;
using SmartUnity;
using Universes;


namespace Players
{

    [ExecuteInEditMode]
    [RequireComponent(typeof(Player))]
    public class Skin : MonoBehaviour
    {
        protected Player player;
        protected Universe universe;

        protected float deltaStart;

        public Player Player => player;

        public void DeltaStart(float _deltaStart)
        {
            deltaStart = _deltaStart;
        }

        public void Start()
        {
            universe = Universe.Instance;
            player = Player.Instance;
        }

        public virtual void Reset()
        {

        }
    }
}
