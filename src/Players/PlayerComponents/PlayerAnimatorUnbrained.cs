/*
 * Plays the Idle, Run and Death states directly on layer 0, at a random normalized time between 0
 * and 5, so copies do not animate in step; Eat, Power and falling into water do nothing.
 */
using UnityEngine;

namespace Players.PlayerComponents
{
    public class PlayerAnimatorUnbrained : PlayerComponent
    {
        private Animator animator;
        public new void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
        }

        public override void Idle()
        {
            animator.Play("Idle", 0, Random.Range(0.0f,5.0f));
        }

        public override void Run()
        {
            animator.Play("Run", 0, Random.Range(0.0f, 5.0f));
        }

        public override void Eat()
        {
        }

        public override void Power()
        {
        }

        public override void DeathDefault()
        {
            animator.Play("Death", 0, Random.Range(0.0f, 5.0f));
        }

        public override void DeathFallIntoWater()
        {
        }
    }
}
