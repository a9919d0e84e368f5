/*
 * Turns the manager's mode and event calls into Animator triggers of the same names on this
 * object's Animator.
 */
using UnityEngine;

namespace Players.PlayerComponents
{
    public class PlayerAnimator : PlayerComponent
    {
        private Animator animator;
        /// <summary>
        /// Hides the base Awake, so base.Awake is called to still fetch the manager that Start
        /// registers with.
        /// </summary>
        public new void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
        }

        public override void Idle()
        {
            animator.SetTrigger("Idle");
        }

        public override void Run()
        {
            animator.SetTrigger("Run");
        }

        public override void Eat()
        {
            animator.SetTrigger("Eat");
        }

        public override void Power()
        {
            animator.SetTrigger("Power");
        }

        /// <summary>
        /// A death sets two triggers: the shared Death trigger and one naming the kind of death.
        /// </summary>
        public override void DeathDefault()
        {
            animator.SetTrigger("Death");
            animator.SetTrigger("DeathDefault");
        }

        public override void DeathFallIntoWater()
        {
            animator.SetTrigger("Death");
            animator.SetTrigger("DeathFallIntoWater");
        }
    }
}
