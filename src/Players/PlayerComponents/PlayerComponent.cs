/*
 * Base for player parts driven by the manager: each part fetches the manager in Awake, registers
 * in Start and unregisters when destroyed, and between those it receives mode and event calls
 * through the abstract methods.
 */
using UnityEngine;

namespace Players.PlayerComponents
{
    public abstract class PlayerComponent : MonoBehaviour
    {
        Manager manager;

        public void Awake()
        {
            manager = Manager.Instance;
        }

        public void Start()
        {
            manager.AddObject(this);
        }

        public void OnDestroy()
        {
            if (manager)
                manager.RemoveObject(this);
        }

        public abstract void Idle();
        public abstract void Run();
        public abstract void DeathDefault();
        public abstract void DeathFallIntoWater();
        public abstract void Eat();
        public abstract void Power();
    }
}
