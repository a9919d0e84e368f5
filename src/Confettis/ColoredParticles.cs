using System.Collections.Generic;
using SmartUnity;
using UnityEngine;

namespace Confettis
{
    /// <summary>
    /// Particle systems placed in the scene and tinted with the current universe's colours. The
    /// static calls do nothing while no instance exists.
    /// </summary>
    public abstract class ColoredParticles<T> : MonoBehaviorSingle<T> where T : ColoredParticles<T>
    {
        private static Color colorPrimary = Color.white;
        private static Color colorSecondary = Color.white;

        [SerializeField] private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

        public static void SetColors(Color _primary, Color _secondary)
        {
            colorPrimary = _primary;
            colorSecondary = _secondary;
        }

        /// <summary>
        /// Each particle takes a random colour between the primary and the secondary one.
        /// </summary>
        public static void Play()
        {
            if (!instance)
            {
                return;
            }

            foreach (ParticleSystem particleSystem in instance.particleSystems)
            {
                ParticleSystem.MainModule main = particleSystem.main;
                main.startColor = new ParticleSystem.MinMaxGradient(colorPrimary, colorSecondary);
                particleSystem.Play();
            }
        }
    }
}
