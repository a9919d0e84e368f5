/*
 * Keeps every registered player component in step with one shared animation mode. Each mode setter
 * acts only when the mode changes, and then forwards the call to every registered component, so
 * repeated calls fire nothing. AddObject replays the current mode to a component as it registers,
 * so components that join late start in the right state. Eat and Power are one-off events,
 * throttled together through a single timestamp.
 */
using Cores.Games;
using SmartUnity;
using UnityEngine;
using Time = Cores.Games.Time;

namespace Players.PlayerComponents
{
    /// <summary>
    /// Monobehaviour used to managarge player's PlayerComponent
    /// </summary>
    [DEPRECATEDSingleton(true)]
    public class Manager : DEPRECATEDSingletonManager<Manager, PlayerComponent>
    {
        public enum Modes
        {
            Idle, Run, DeathDefault, DeathFallIntoWater
        }
        /// <summary>
        /// Starts as Idle, so components that register before any setter runs receive Idle.
        /// </summary>
        private Modes mode = Modes.Idle;

        /// <summary>
        /// Called from PlayerComponent.Start; after the base registration, the component gets the
        /// call for the current mode.
        /// </summary>
        public override void AddObject(PlayerComponent _object)
        {
            base.AddObject(_object);
            switch (mode)
            {
                case Modes.Idle:
                    _object.Idle();
                    break;
                case Modes.Run:
                    _object.Run();
                    break;
                case Modes.DeathDefault:
                    _object.DeathDefault();
                    break;
                case Modes.DeathFallIntoWater:
                    _object.DeathFallIntoWater();
                    break;
            }
        }

        /// <summary>
        /// Each setter does nothing when already in that mode; calling Run twice triggers the
        /// components only once.
        /// </summary>
        public void Idle()
        {
            if (mode != Modes.Idle)
            {
                mode = Modes.Idle;
                foreach (PlayerComponent playerComponent in objects)
                {
                    playerComponent.Idle();
                }
            }
        }

        public void Run()
        {
            if (mode != Modes.Run)
            {
                mode = Modes.Run;
                foreach (PlayerComponent playerComponent in objects)
                {
                    playerComponent.Run();
                }
            }
        }
        public void DeathDefault()
        {
            if (mode != Modes.DeathDefault)
            {
                mode = Modes.DeathDefault;
                foreach (PlayerComponent playerComponent in objects)
                {
                    playerComponent.DeathDefault();
                }
            }
        }
        public void DeathFallIntoWater()
        {
            if (mode != Modes.DeathFallIntoWater)
            {
                mode = Modes.DeathFallIntoWater;
                foreach (PlayerComponent playerComponent in objects)
                {
                    playerComponent.DeathFallIntoWater();
                }
            }
        }

        /// <summary>
        /// Shared by Eat and Power; starting at -1 lets an event at play time 0 pass.
        /// </summary>
        float lastEventAnimTime = -1;

        public void Eat()
        {
            // Events less than 0.25 apart are dropped across both kinds: Eat at 10.0 followed by
            // Power at 10.2 fires only the Eat.
            if (Time.CurrentPlay - lastEventAnimTime > .25f)
            {
                lastEventAnimTime = Time.CurrentPlay;
                foreach (PlayerComponent playerComponent in objects)
                {
                    playerComponent.Eat();
                }
            }
        }

        public void Power()
        {
            if (Time.CurrentPlay - lastEventAnimTime > .25f)
            {
                lastEventAnimTime = Time.CurrentPlay;
                foreach (PlayerComponent playerComponent in objects)
                {
                    playerComponent.Power();
                }
            }
        }
    }
}
