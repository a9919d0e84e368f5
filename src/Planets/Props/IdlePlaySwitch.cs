/*
 * Switches every registered Animator between its Idle and Play triggers as the game state changes.
 * Enabled instances that have an Animator join a static list. The first instance to update in a
 * frame checks the game state, and only when the idle/play mode changes does it fire the trigger
 * on every listed Animator. Because of this, the switch happens once per frame however many
 * instances exist.
 */
using Cores;
using Cores.Games;
using System.Collections.Generic;
using UnityEngine;
using SmartUnity;
using Time = UnityEngine.Time;

namespace Planets.Props
{
    public class IdlePlaySwitch : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances; the first Awake sets it.
        /// </summary>
        private static Game game;

        private Animator animator;

        private static List<IdlePlaySwitch> idlePlaySwitchs = new List<IdlePlaySwitch>();

        public void OnEnable()
        {
            animator = this.GetComponent<Animator>();
            // Without an Animator the component disables itself and never joins the list.
            if (animator != null)
                idlePlaySwitchs.AddIfNotContains(this);
            else this.enabled = false;
        }

        public void OnDisable()
        {
            idlePlaySwitchs.RemoveIfContains(this);
        }

        public void Awake()
        {
            if (game == null)
                game = Game.Instance;
        }

        /// <summary>
        /// Frame already handled, so later instances in the same frame skip the check.
        /// </summary>
        private static int frameUpdate = -1;
        /// <summary>
        /// Last mode applied; it starts false, so the first frame in a playing state fires Play.
        /// </summary>
        private static bool play = false;
        public void Update()
        {
            if (frameUpdate != Time.frameCount)
            {
                frameUpdate = Time.frameCount;
                // The Awake, Idle, Death and OnDeath states count as idle; any other state counts
                // as play.
                if (game.OnStateAwake || game.OnStateIdle || game.OnStateDeath || game.OnStateOnDeath)
                {
                    if (play)
                    {
                        play = false;
                        foreach (var idlePlaySwitch in idlePlaySwitchs)
                        {
                            idlePlaySwitch.Idle();
                        }
                    }
                }
                else
                {
                    if (!play)
                    {
                        play = true;
                        foreach (var idlePlaySwitch in idlePlaySwitchs)
                        {
                            idlePlaySwitch.Play();
                        }
                    }
                }
            }
        }

        private void Play()
        {
            animator.SetTrigger("Play");
        }

        private void Idle()
        {
            animator.SetTrigger("Idle");
        }
    }
}
