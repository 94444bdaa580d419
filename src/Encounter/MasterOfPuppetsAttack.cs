/*
 * An opponent attack in which skulls fly from random points on a circle toward the center. Skulls
 * come from two object pools, one per prefab, and a random draw picks the pool for each skull.
 * Each attack frame adds elapsed time to a counter and emits one skull whenever the counter
 * reaches SkullEmitRate. The OnHit override is empty, so hits reach the base handling only through
 * each skull's OnHit callback. That base handling then calls the overridden reactions, which also
 * animate the chibi avatar. Setup switches to the special background and avatar, and Cleanup
 * restores the scene and returns every skull to its pool.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RallaLia.DiceBreaker.DiceRealm;

namespace RallaLia.DiceBreaker.Encounter
{
    public class MasterOfPuppetsAttack : OpponentAttack
    {
        public GameObject SkullPrefab1;
        public GameObject SkullPrefab2;

        public float TimeModifire = 1f;
        /// <summary>
        /// Seconds between skulls, not skulls per second; 0.3 gives about three skulls per second.
        /// </summary>
        public float SkullEmitRate = .3f;
        /// <summary>
        /// Probability of using the second prefab: a draw above this value picks prefab 1, so 0.3
        /// gives about 30% second-prefab skulls.
        /// </summary>
        public float ChanceToEmitSecondSkull = .3f;
        /// <summary>
        /// Distance from the origin at which skulls start.
        /// </summary>
        public float EmitCircleRadius = 8f;

        public GameObject Background;
        public GameObject ChibiDiceRangerAvatar;
        public ShieldEffect ChibiDiceRangerShield;

        Animator _chibiDiceRangerAnimator;

        /// <summary>
        /// Built in GetConfiguration with 50 as the size argument; the setup callback wires each
        /// pooled skull's OnHit to OnSkullHit.
        /// </summary>
        ObjectPool<FlyingSkull> _skullsPool1;
        ObjectPool<FlyingSkull> _skullsPool2;

        /// <summary>
        /// Preset to SkullEmitRate in Setup and reset to 0 after each emission.
        /// </summary>
        protected float _skullEmitCounter;

        bool _attackTooltip = true;
       
        public void Awake()
        {
            SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
        }

        void GetConfiguration()
        {
            TimeModifire = Singleton<GameManager>.Instance.GetMasterOfPuppets_Attack_TimeModifire(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            SkullEmitRate = Singleton<GameManager>.Instance.GetMasterOfPuppetsAttack_SkullEmitRate(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            ChanceToEmitSecondSkull = Singleton<GameManager>.Instance.GetMasterOfPuppetsAttack_ChanceToEmitSecondSkull(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            EmitCircleRadius = Singleton<GameManager>.Instance.GetMasterOfPuppetsAttack_EmitCircleRadius(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            // Speeds are written onto the prefab components before the pools are built from these
            // prefabs, so pooled skulls start with the difficulty speeds.
            SkullPrefab1.GetComponent<FlyingSkull>().BaseSpeed = Singleton<GameManager>.Instance.GetFlyingSkull_1_Speed(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            SkullPrefab2.GetComponent<FlyingSkull>().BaseSpeed = Singleton<GameManager>.Instance.GetFlyingSkull_2_Speed(SingleSceneSingleton<BattleManager>.Instance.Dificulty);

            _skullsPool1 = new ObjectPool<FlyingSkull>(SkullPrefab1, 50, (FlyingSkull skull) =>
            {
                skull.OnHit = (position) => { OnSkullHit(position); };
            });

            _skullsPool2 = new ObjectPool<FlyingSkull>(SkullPrefab2, 50, (FlyingSkull skull) =>
            {
                skull.OnHit = (position) => { OnSkullHit(position); };
            });
        }

        public override void Initialize(OpponentBehaviour opponentBehaviour)
        {
            base.Initialize(opponentBehaviour);

            _chibiDiceRangerAnimator = ChibiDiceRangerAvatar.GetComponent<Animator>();

            Background.SetActive(false);
            ChibiDiceRangerAvatar.SetActive(false);
        }

        public override float AttackTimeModificator(float time)
        {
            return time + TimeModifire;
        }

        protected void OnSkullHit(Vector2 position)
        {
            // Calls base.OnHit directly, bypassing the empty override, so skull hits run the base
            // handling.
            base.OnHit(position);
        }

        /// <summary>
        /// Empty on purpose in effect: direct hits on this attack do nothing, and only skull hits
        /// count.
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
            // A skull may be emitted before the base frame step runs.
            TryEmitSkull();
            base.RepeatEveryAttackFrame();
        }

        protected override void WhenPlayerIsDefeated()
        {
            AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.DEATH_HASH);
        }

        protected void TryEmitSkull()
        {
            // Start and destination share z = -2, so skulls move in a flat plane.
            var z = -2;
            _skullEmitCounter += Time.deltaTime;

            // The counter is set to 0 rather than reduced by SkullEmitRate, so surplus time is
            // dropped and the interval rounds up to whole frames.
            if (_skullEmitCounter >= SkullEmitRate)
            {
                EmitSkull(z);
                _skullEmitCounter = 0f;
            }
        }

        void EmitSkull(float z)
        {
            // Normalizing a point inside the unit circle puts it on the circle's edge; with radius
            // 8, the skull starts 8 units from the origin in a random direction.
            var startLocalPosition = UnityEngine.Random.insideUnitCircle.normalized * EmitCircleRadius;
            var startPosition = new Vector3(startLocalPosition.x, startLocalPosition.y, z);

            FlyingSkull skull;
            if (UnityEngine.Random.value > ChanceToEmitSecondSkull)
                skull = _skullsPool1.GetInstance();
            else
                skull = _skullsPool2.GetInstance();

            skull.StartPosition = startPosition;
            // Every skull heads for the origin.
            skull.DestinationPosition = new Vector3(0, 0, z);

            // Positioned before activation, so the skull appears at its start point.
            skull.transform.position = startPosition;
            skull.gameObject.SetActive(true);
        }

        public override void Setup()
        {
            // Presetting the counter to the rate makes the first skull appear on the first attack
            // frame.
            _skullEmitCounter = SkullEmitRate;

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

            // Every skull from both pools is recalled, so none stay in flight after the attack.
            _skullsPool1.ReturnAllInstances();
            _skullsPool2.ReturnAllInstances();

            base.Cleanup();
        }

        protected override IEnumerator AfterAttackIntroCoroutine()
        {
            if (_attackTooltip)
            {
                _attackTooltip = false;
                bool infoDone = false;
                // Shown once, and the coroutine waits for the player to dismiss it.
                _battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_tap_them_all"), () => { infoDone = true; });

                while (!infoDone)
                {
                    yield return null;
                }
            }
        }
    }
}
