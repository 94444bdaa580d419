/*
 * An opponent defense that picks one of four attack multipliers at random on setup and after every
 * hit. It lights the matching digit and writes the multiplier into the opponent's
 * TetrahedronAttack. The multipliers start from inspector defaults and are replaced by
 * difficulty-based values from the game manager once the battle manager finishes initializing.
 * After the defense intro, a localized hint is shown and awaited only the first time.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using RallaLia.DiceBreaker.Visual;
using Random = UnityEngine.Random;

namespace RallaLia.DiceBreaker.Encounter
{
    public class TetrahedronDefense : OpponentDefense
    {
        public MeshRenderer Digit1;

        public MeshRenderer Digit2;

        public MeshRenderer Digit3;
        
        public MeshRenderer Digit4;

        /// <summary>
        /// Looked up from the opponent's attack on the first pick.
        /// </summary>
        TetrahedronAttack _attack;

        /// <summary>
        /// The last rolled index, from 1 to 4, which selects the digit and multiplier.
        /// </summary>
        private int _randomModifire = 1;
        public float Modifire1 = 1;
        public float Modifire2 = 2;
        public float Modifire3 = 3;
        public float Modifire4 = 4;

        /// <summary>
        /// Stays true until the hint has been shown once.
        /// </summary>
        private bool _defenseTooltip = true;

		public void Awake()
		{
			// Deferred so that the battle's difficulty is read only after the battle manager is
			// initialized.
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}

		void GetConfiguration()
		{
			Modifire1 = Singleton<GameManager>.Instance.GetTetrahedronDefense_Modifire1(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			Modifire2 = Singleton<GameManager>.Instance.GetTetrahedronDefense_Modifire2(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			Modifire3 = Singleton<GameManager>.Instance.GetTetrahedronDefense_Modifire3(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			Modifire4 = Singleton<GameManager>.Instance.GetTetrahedronDefense_Modifire4(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
		}

		/// <summary>
		/// Every hit rerolls the multiplier, so its value can change between hits.
		/// </summary>
		protected override void OnHit(Vector2 position)
        {
            base.OnHit(position);
            SetRandomAttackModifire();
        }

        public override void Initialize(OpponentBehaviour opponentBehaviour)
        {
            base.Initialize(opponentBehaviour);
            SetRandomAttackModifire();
        }

        void SetRandomAttackModifire()
        {
            // Unity's bool conversion of an object is false for null or destroyed, so the lookup
            // repeats until it finds an object.
            if (!_attack)
            {
                _attack = _opponentBehaviour.Attack as TetrahedronAttack;
            }
            // All digits are switched off first, so at most one is lit after the pick.
            Digit1.enabled = false;
            Digit2.enabled = false;
            Digit3.enabled = false;
            Digit4.enabled = false;
            // Integer Random.Range excludes its maximum, so each of 1, 2, 3 and 4 comes up with
            // equal chance.
            _randomModifire = Random.Range(1, 5);
            if (_randomModifire == 1)
            {
                Digit1.enabled = true;
                _attack.AttackModifire = Modifire1;
            }
            else if (_randomModifire == 2)
            {
                Digit2.enabled = true;
                _attack.AttackModifire = Modifire2;
            }
            else if (_randomModifire == 3)
            {
                Digit3.enabled = true;
                _attack.AttackModifire = Modifire3;
            }
            else if (_randomModifire == 4)
            {
                Digit4.enabled = true;
                _attack.AttackModifire = Modifire4;
            }
        }
		
		protected override IEnumerator AfterDefenseIntroCoroutine()
		{
			if(_defenseTooltip)
			{
				// Cleared before the wait, so any later intro skips the hint.
				_defenseTooltip = false;
				bool infoDone = false;
				_battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_mind_the_numbers"), () => { infoDone = true; });
                while (!infoDone)
                {
                    yield return null;
                }
			}
		}
    }
}
