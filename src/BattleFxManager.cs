using System.Collections;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// The battle scene's effects and the sounds the battle code plays. Hit positions are tap
    /// positions on the screen; the lightings take a world position.
    /// </summary>
    public class BattleFxManager : SingleSceneSingleton<BattleFxManager>
    {
        public AudioClip CLIP_ATTACK_MESSAGE;
        public AudioClip CLIP_DEFEENSE_MESSAGE;
        public AudioClip CLIP_DICE_FALL;
        public AudioClip CLIP_DICE_THROW;
        public AudioClip CLIP_ENERGY_AURA;
        public AudioClip CLIP_HIT;
        public AudioClip CLIP_HIT_DEFENDED;
        public AudioClip CLIP_KO;
        public AudioClip CLIP_STATUS_ALERT;

        public ParticleSystem NormalHit;
        public ParticleSystem BlockedHit;
        public ParticleSystem Death;
        public ParticleSystem Poison;
        public ParticleSystem InBattleCurrency;
        public ParticleSystem[] HitLightings;

        /// <summary>
        /// Sits on the camera; a shake fades from the given intensity to nothing over
        /// ShakeDuration seconds.
        /// </summary>
        public ShakeIt CameraShake;
        public float ShakeDuration = 0.4f;

        public void OnNormalHit(Vector3 position)
        {
            PlayAtScreenPosition(NormalHit, position);
        }

        public void OnBlockedHit(Vector3 position)
        {
            PlayAtScreenPosition(BlockedHit, position);
        }

        public void OnDeath()
        {
            Death.Play();
            ShakeCamera(1f);
        }

        public void OnPoison()
        {
            Poison.Play();
        }

        public void EmitInBattleCurrency()
        {
            InBattleCurrency.Play();
        }

        public void ShowRandomHitLighting(Vector3 position)
        {
            ParticleSystem lighting = HitLightings[Random.Range(0, HitLightings.Length)];
            lighting.transform.position = position;
            lighting.Play();
        }

        /// <summary>
        /// A new shake replaces the one still running.
        /// </summary>
        public void ShakeCamera(float intensity)
        {
            StopAllCoroutines();
            StartCoroutine(Shake(intensity));
        }

        private IEnumerator Shake(float intensity)
        {
            for (float time = 0f; time < ShakeDuration; time += Time.deltaTime)
            {
                CameraShake.Intensity = intensity * (1f - time / ShakeDuration);
                yield return null;
            }
            CameraShake.Intensity = 0f;
        }

        private void PlayAtScreenPosition(ParticleSystem effect, Vector3 position)
        {
            // The effect keeps its own depth.
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(position);
            worldPosition.z = effect.transform.position.z;
            effect.transform.position = worldPosition;
            effect.Play();
        }
    }
}
