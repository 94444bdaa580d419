/*
 * An opponent attack in which a rocket flies at the player's chibi avatar against a separate
 * background. If the rocket arrives while the attack is playing, the player's life is set to -100
 * and the screen fades to white. Setup hides the normal player and battle background, swaps the
 * player's shield to the chibi shield, primes the rocket and starts its loop sound; Cleanup undoes
 * the scene changes. The rocket becomes visible only after the intro and, on the first attack,
 * after a tooltip. Hit reactions run the base handling and then play chibi animations.
 */
using UnityEngine;
using System.Collections;
using RallaLia.DiceBreaker.DiceRealm;

namespace RallaLia.DiceBreaker.Encounter
{
    public class MadScientistAttack : OpponentAttack
    {
        public AudioClip CLIP_ROCKET_HIT;
        /// <summary>
        /// Added to the attack time; replaced by the difficulty value once the battle has
        /// initialized.
        /// </summary>
        public float TimeModifire = 1f;

        public AudioSource RocketAudioSource;
        public GameObject Background;
        public Rocket Rocket;
        public GameObject ChibiDiceRangerAvatar;
        public ShieldEffect ChibiDiceRangerShield;

        Animator _chibiDiceRangerAnimator;

        /// <summary>
        /// Cleared after the first tooltip, so later attacks from this component skip it.
        /// </summary>
        bool _attackTooltip = true;


        public void Awake()
        {
            SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
        }

        void GetConfiguration()
        {
            TimeModifire = Singleton<GameManager>.Instance.GetMadScientist_Attack_TimeModifire(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
        }

        public override void Initialize(OpponentBehaviour opponentBehaviour)
        {
            base.Initialize(opponentBehaviour);

            _chibiDiceRangerAnimator = ChibiDiceRangerAvatar.GetComponent<Animator>();

            Rocket.gameObject.SetActive(false);
            // Subscribed in Initialize; OnRocketReachDestination runs on each arrival.
            Rocket.OnReachDestiny += OnRocketReachDestination;

            Background.SetActive(false);
            ChibiDiceRangerAvatar.SetActive(false);
        }

        public override float AttackTimeModificator(float time)
        {
            // For example, a base time of 5 with TimeModifire 1 gives 6.
            return time + TimeModifire;
        }

        public void OnRocketReachDestination()
        {
            // An arrival after the attack has stopped playing has no effect.
            if (_isPlaying)
            {
                _breakeTimer = true;

                Singleton<SoundManager>.Instance.PlaySFX(CLIP_ROCKET_HIT);

                RocketAudioSource.Stop();
                // A life of -100 is the fixed outcome of the rocket arriving; shields and blocks
                // do not enter into it.
                _battle.PlayerTurnData.Life = -100;

                // White cover over 0.2 seconds, with an empty completion callback.
                Singleton<ScreenTransitionManager>.Instance.Cover(TransitionType.FadeWhite, 0.2f, () => { });
            }
        }

        protected override void SuperCriticalAttack(ref Vector2 position)
        {
            base.SuperCriticalAttack(ref position);
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.HIT_HASH);
        }

        protected override void CriticalAttack(ref Vector2 position)
        {
            base.CriticalAttack(ref position);
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.HIT_HASH);
        }

        protected override void NormalAttack(ref Vector2 position)
        {
            base.NormalAttack(ref position);
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.HIT_HASH);
        }

        protected override void DefeatedAttack(ref Vector2 position)
        {
            base.DefeatedAttack(ref position);
            // A blocked attack plays the chibi defense animation instead of the hit animation.
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.DEFENSE_HASH);
        }

        protected override void WhenPlayerIsDefeated()
        {         
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.DEATH_HASH);
        }

        public override void Setup()
        {
            // The rocket is activated, enabled, restarted and stepped once with Update, then
            // deactivated again. It stays hidden until AfterAttackIntroCoroutine.
            Rocket.gameObject.SetActive(true);
            Rocket.Enable();
            Rocket.Restart();
            Rocket.Update();

            Rocket.gameObject.SetActive(false);

            _battle.PlayerBehaviour.Hide();
            _battle.PlayerBehaviour.Shield = ChibiDiceRangerShield;

            SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Hide();

            Background.SetActive(true);
            ChibiDiceRangerAvatar.SetActive(true);

            RocketAudioSource.Play();

            // The base setup runs after the scene has been switched.
            base.Setup();
        }

        public override void Cleanup()
        {
            Rocket.Disable();
            Rocket.gameObject.SetActive(false);

            SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Show();

            Background.SetActive(false);
            ChibiDiceRangerAvatar.SetActive(false);

            RocketAudioSource.Stop();

            base.Cleanup();
        }

        protected override IEnumerator AfterAttackIntroCoroutine()
        {
            // Polls each frame until the tooltip's callback sets infoDone, then launches the
            // rocket. Later attacks launch it at once.
            if (_attackTooltip)
            {
                _attackTooltip = false;
                bool infoDone = false;
                _battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_push_it_away"), () => { infoDone = true; });

                while (!infoDone)
                {
                    yield return null;
                }
            }
            Rocket.gameObject.SetActive(true);
        }
    }
}
