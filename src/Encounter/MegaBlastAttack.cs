/*
 * A beam-struggle minigame. A blend value starts at 0, falls by OpponentPowerPerSecond every
 * second and rises by PlayerPower on each pointer press; it drives the animator blend and the
 * shake intensity. Below -1 the player loses and above +1 the opponent loses, each outcome playing
 * a hit sound and then invoking its callback. Show activates the scene and resets the blend.
 * SimulateAttackCoroutine waits out the intro and then runs the struggle. Hide resets the blend,
 * stops input and sound, and deactivates the scene over two frames.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Encounter
{
    public class MegaBlastAttack : MonoBehaviour, IPointerDownHandler
    {
        private static int VISIBLE_HASH = Animator.StringToHash("Visible");
        private static int BLEND_HASH = Animator.StringToHash("Blend");

        private Animator _animator;
        private Collider2D _collider;

        public AudioClip CLIP_HIT;
        public AudioSource BeamAudioSource;

        /// <summary>
        /// Empty delegates by default, so the coroutine can invoke them without a null check.
        /// </summary>
        public Action OnOpponentLose = () => { };
        public Action OnPlayerLose = () => { };

        private float _blend;

        private ShakeIt _shakeEffect;

        public GameObject Background;
        /// <summary>
        /// With 0.6 per second and 0.05 per press, the player must press 12 times a second just to
        /// hold the beam steady.
        /// </summary>
        public float OpponentPowerPerSecond = .6f;
        public float PlayerPower = 0.05f;
        public float IntroAnimationDuration = .75f;

        public void Awake()
        {
            SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
        }

        void GetConfiguration()
        {
            OpponentPowerPerSecond = Singleton<GameManager>.Instance.GetMegaBlastAttack_OpponentPowerPerSecond(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            PlayerPower = Singleton<GameManager>.Instance.GetMegaBlastAttack_PlayerPower(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            IntroAnimationDuration = Singleton<GameManager>.Instance.GetMegaBlastAttack_IntroAnimationDuration(SingleSceneSingleton<BattleManager>.Instance.Dificulty);

            _animator = GetComponent<Animator>();
            _collider = GetComponent<Collider2D>();
            _shakeEffect = GetComponent<ShakeIt>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Presses are handled whenever this handler receives them; the collider is enabled
            // after the intro and disabled in Hide.
            _blend += PlayerPower;
        }

        public void Show()
        {
            SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Hide();

            gameObject.SetActive(true);
            Background.SetActive(true);

            _blend = 0f;
            BeamAudioSource.Play();
        }

        public void Hide()
        {
            _blend = 0f;
            _animator.SetFloat(BLEND_HASH, _blend);
            _collider.enabled = false;
            _shakeEffect.Intensity = 0f;
            BeamAudioSource.Stop();

            StartCoroutine(DeactivationDelay());
        }

        public void OnBeamsHit()
        {
            Singleton<SoundManager>.Instance.PlaySFX(CLIP_HIT);
        }

        private IEnumerator DeactivationDelay()
        {
            // Visible is cleared one frame after Hide, and the objects are deactivated one frame
            // after that.
            yield return null;
            _animator.SetBool(VISIBLE_HASH,false);
            yield return null;

            SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Show();

            gameObject.SetActive(false);
            Background.SetActive(false);
        }

        public IEnumerator SimulateAttackCoroutine()
        {
            _animator.SetBool(VISIBLE_HASH, true);
            _animator.SetFloat(BLEND_HASH, _blend);
            // The collider stays off during the intro, so presses begin only after
            // IntroAnimationDuration.
            yield return new WaitForSeconds(IntroAnimationDuration);

            _collider.enabled = true;

            while (true)
            {
                _blend -= OpponentPowerPerSecond * Time.deltaTime;
                // For example, a blend of 0.5 gives an intensity of 0.26, and a blend of 0 gives
                // 0.01.
                _shakeEffect.Intensity = _blend / 2 + 0.01f;
                _animator.SetFloat(BLEND_HASH, _blend);

                // The comparisons are strict, so a blend of exactly ±1 continues the struggle.
                // Starting at 0 with no presses and a rate of 0.6, the player loses after about
                // 1.7 seconds.
                if (_blend < -1f)
                {
                    Singleton<SoundManager>.Instance.PlaySFX(CLIP_HIT);
                    OnPlayerLose();
                    yield break;
                }
                else if (_blend > 1f)
                {
                    Singleton<SoundManager>.Instance.PlaySFX(CLIP_HIT);
                    OnOpponentLose();
                    yield break;
                }

                yield return null;
            }
        }
    }
}
