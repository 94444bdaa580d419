using UnityEngine;

namespace RallaLia
{
    public static class ParticleSystemExtensions
    {
        /// <summary>
        /// Starts or stops emitting; particles already out live on.
        /// </summary>
        public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
        {
            if (enabled)
            {
                particleSystem.Play();
            }
            else
            {
                particleSystem.Stop();
            }
        }
    }
}
