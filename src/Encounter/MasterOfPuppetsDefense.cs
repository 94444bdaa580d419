/*
 * An opponent defense in which a protector must be destroyed before the regular targets can be
 * hit. The protector's hit points come from the difficulty setting. Each tap on it deals normal,
 * critical (×2) or super-critical (×5) damage, which also adds to the turn's cumulative damage and
 * updates the damage indicators. When its life reaches zero, the protector plays its death
 * animation and EnableTargets hands input over to the base targets. Life is never refilled after
 * configuration, so once the protector falls, later defenses skip its intro and go straight to the
 * base targets.
 */
using RallaLia.DiceBreaker.Visual;
using System.Collections;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class MasterOfPuppetsDefense : OpponentDefense
    {
        public GameObject ProtectorTargetAvatar;
        public DamageLevelIndicator[] ProtectorDamageIndicators;
        public Animator ProtectorTargetAnimator;
        public HitTarget ProtectorHitTarget;

        /// <summary>
        /// Both are set from the difficulty; the total is the divisor for the indicator level.
        /// </summary>
        float _protectorTotalLive = 100f;
        float _protectorLive = 100f;

        bool _defenseTooltip = true;

        public void Awake()
        {
            SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
        }

        void GetConfiguration()
        {
            _protectorLive = _protectorTotalLive = Singleton<GameManager>.Instance.GetMasterOfPuppetsDefense_ProtectorHits(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
        }

        public override void Initialize(OpponentBehaviour opponentBehaviour)
        {
            base.Initialize(opponentBehaviour);

            // Hits on the protector target are routed to OnHitProtector.
            ProtectorHitTarget.OnHit = OnHitProtector;
            // Starts at full life level 1.
            RefreshDamageIndicators(1);
        }

        protected void OnHitProtector(Vector2 position)
        {
            SingleSceneSingleton<BattleManager>.Instance.HitSpeedCounter.OnHit();

            // A critical draw is followed by a 10% super-critical draw. With a critical chance of
            // 0.2, that gives 2% super-critical, 18% critical and 80% normal hits.
            if (UnityEngine.Random.value <= _battle.PlayerTurnData.Statistics.CriticalDamageChance)
            {
                if (UnityEngine.Random.value <= 0.1f)
                {
                    var damage = _battle.PlayerTurnData.Statistics.Damage * 5f;
                    _battle.PlayerTurnData.CumulateDamage += damage;
                    _battle.PlayerTurnData.TryAddBonusCash();

                    AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, AvatarBaseBehaviour.HIT_HASH);
                    SuperCriticalAttackEffect(ref position);

                    _protectorLive -= damage;
                }
                else
                {
                    var damage = _battle.PlayerTurnData.Statistics.Damage * 2f;
                    _battle.PlayerTurnData.CumulateDamage += damage;
                    _battle.PlayerTurnData.TryAddBonusCash();

                    AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, AvatarBaseBehaviour.HIT_HASH);
                    CriticalAttackEffect(ref position);

                    _protectorLive -= damage;
                }
            }
            else
            {
                var damage = _battle.PlayerTurnData.Statistics.Damage;
                _battle.PlayerTurnData.CumulateDamage += damage;
                _battle.PlayerTurnData.TryAddBonusCash();

                AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, AvatarBaseBehaviour.HIT_HASH);
                // damage is passed by ref, so the amount subtracted below is whatever the effect
                // call leaves in it.
                NormalAttackEffect(ref position, ref damage);

                _protectorLive -= damage;
            }

            // Level as a fraction of total life; for example, 30 damage on 100 leaves 0.7. The
            // level can drop below 0.
            RefreshDamageIndicators(_protectorLive / _protectorTotalLive);

            // EnableTargets now takes its second branch, which turns off the protector target and
            // enables the base targets.
            if (_protectorLive <= 0)
            {
                AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, AvatarBaseBehaviour.DEATH_HASH);
                EnableTargets();
            }
        }

        protected override IEnumerator DefenseIntroCoroutine()
        {
            // The protector is shown and introduced only while it still has life.
            if (_protectorLive > 0f)
            {
                ProtectorTargetAvatar.SetActive(true);
                yield return StartCoroutine(AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, AvatarBaseBehaviour.INTRO_HASH, null));
            }
        }

        protected override IEnumerator AfterDefenseIntroCoroutine()
        {
            if (_defenseTooltip)
            {
                _defenseTooltip = false;
                bool infoDone = false;
                _battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_beat_that_bastard"), () => { infoDone = true; });

                while (!infoDone)
                {
                    yield return null;
                }
            }
        }

        protected override void EnableTargets()
        {
            // While the protector lives, it is the only target and the base targets stay disabled.
            if (_protectorLive > 0)
            {
                SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(ProtectorHitTarget);
                base.DisableTargets();
            }
            else
            {
                base.EnableTargets();
                SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(ProtectorHitTarget);
            }
        }

        protected override void DisableTargets()
        {
            // Turns off both the protector and the base targets.
            SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(ProtectorHitTarget);
            base.DisableTargets();
        }

        public override void Cleanup()
        {
            // Hides the protector if it is showing, then runs the base cleanup.
            if (ProtectorTargetAvatar.activeSelf)
                ProtectorTargetAvatar.SetActive(false);

            base.Cleanup();
        }

        public virtual void RefreshDamageIndicators(float lifeLevel)
        {
            for (int i = 0; i < ProtectorDamageIndicators.Length; i++)
            {
                // An indicator's Target is enabled when its MaxLifeLevel exceeds the current
                // level. With thresholds 0.75, 0.5 and 0.25, a level of 0.6 enables only the 0.75
                // indicator.
                if (ProtectorDamageIndicators[i].MaxLifeLevel > lifeLevel)
                {
                    ProtectorDamageIndicators[i].Target.enabled = true;
                }
                else
                {
                    ProtectorDamageIndicators[i].Target.enabled = false;
                }
            }
        }
    }
}
