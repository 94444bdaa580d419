/*
 * An opponent attack that fires pooled bullets at random angles while the chibi avatar is on
 * screen. A bullet hit counts as a blocked attack when the player's shield is active and as a
 * critical hit otherwise. The OnHit override is empty, so only bullet callbacks cause damage. Each
 * attack frame adds elapsed time to a counter and fires one bullet whenever it reaches
 * BulletEmitRate. Setup switches to the special background and avatar and primes the counter, and
 * Cleanup restores the scene and recalls all bullets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RallaLia.DiceBreaker.DiceRealm;

namespace RallaLia.DiceBreaker.Encounter
{
    public class MegaLeaderAttack : OpponentAttack
    {
        public GameObject BulletPrefab;
        public float TimeModifire = 1f;
        /// <summary>
        /// Seconds between bullets; replaced by the difficulty value.
        /// </summary>
        public float BulletEmitRate = .3f;

        public GameObject Background;
        public GameObject ChibiDiceRangerAvatar;
        public ShieldEffect ChibiDiceRangerShield;

        Animator _chibiDiceRangerAnimator;

        ObjectPool<FlyingBullet> _bulletsPool;

        /// <summary>
        /// Counts the time between bullets.
        /// </summary>
        protected float _bulletEmitCounter;

        bool _attackTooltip = true;
       
        public void Awake()
        {
            SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
        }

        void GetConfiguration()
        {
            TimeModifire = Singleton<GameManager>.Instance.GetMegaLeader_Attack_TimeModifire(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            BulletEmitRate = Singleton<GameManager>.Instance.GetMegaLeaderAttack_BulletEmitRate(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
        }

        public override void Initialize(OpponentBehaviour opponentBehaviour)
        {
            base.Initialize(opponentBehaviour);

            _chibiDiceRangerAnimator = ChibiDiceRangerAvatar.GetComponent<Animator>();

            // Built in Initialize with 30 as the size argument; the setup callback wires each
            // pooled bullet's OnHit to OnBulletHit.
            _bulletsPool = new ObjectPool<FlyingBullet>(BulletPrefab, 30, (FlyingBullet bullet) =>
            {
                bullet.OnHit = (position) => { OnBulletHit(position); };
            });

            Background.SetActive(false);
            ChibiDiceRangerAvatar.SetActive(false);
        }

        public override float AttackTimeModificator(float time)
        {
            return time + TimeModifire;
        }

        protected void OnBulletHit(Vector2 position)
        {
            // With the shield up, only DefeatedAttackEffect runs, not DefeatedAttack, so the chibi
            // defense animation does not play. Without it, CriticalAttack runs the base handling
            // and plays the chibi hit animation.
            if (_battle.PlayerTurnData.ShieldIsActive)
                DefeatedAttackEffect(ref position);
            else
                CriticalAttack(ref position);
        }

        /// <summary>
        /// Direct hits on the attack are ignored; only bullet hits count.
        /// </summary>
        protected override void OnHit(Vector2 position)
        {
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
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.DEFENSE_HASH);
        }

        protected override void RepeatEveryAttackFrame()
        {
            // A bullet may be fired before the base frame step runs.
            TryEmitBullet();
            base.RepeatEveryAttackFrame();
        }

        protected override void WhenPlayerIsDefeated()
        {
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.DEATH_HASH);
        }

        protected void TryEmitBullet()
        {
            _bulletEmitCounter += Time.deltaTime;

            // The counter is set to 0 rather than reduced by the rate, so surplus time is dropped
            // and the interval rounds up to whole frames.
            if (_bulletEmitCounter >= BulletEmitRate)
            {
                EmitBullet();
                _bulletEmitCounter = 0f;
            }
        }

        void EmitBullet()
        {
            var bullet = _bulletsPool.GetInstance();
            // A random z rotation between -60 and 60 degrees sets the bullet's angle; its position
            // is left as the pooled instance has it.
            bullet.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-60f,60f));
            bullet.gameObject.SetActive(true);
        }

        public override void Setup()
        {
            // Presetting the counter to the rate fires the first bullet on the first attack frame.
            _bulletEmitCounter = BulletEmitRate;

            _battle.PlayerBehaviour.Hide();
            _battle.PlayerBehaviour.Shield = ChibiDiceRangerShield;

            SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Hide();
            SingleSceneSingleton<BattleManager>.Instance.HitSpeedCounter.Hide();

            Background.SetActive(true);
            ChibiDiceRangerAvatar.SetActive(true);

            base.Setup();
        }

        public override void Cleanup()
        {
            SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Show();

            Background.SetActive(false);
            ChibiDiceRangerAvatar.SetActive(false);

            // Recalls every bullet, so none stay in flight after the attack.
            _bulletsPool.ReturnAllInstances();

            base.Cleanup();
        }

        protected override IEnumerator AfterAttackIntroCoroutine()
        {
            // Shown only on this component's first attack, and the coroutine waits until the
            // player dismisses it.
            if (_attackTooltip)
            {
                _attackTooltip = false;
                bool infoDone = false;
                _battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_tap_them_all"), () => { infoDone = true; });

                while (!infoDone)
                {
                    yield return null;
                }
            }
        }
    }
}
