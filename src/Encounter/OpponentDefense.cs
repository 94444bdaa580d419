/*
 * Runs the player's turn against the opponent. The player's hits on Target go to OnHit, which
 * mirrors the attack side with the roles swapped. The opponent's shield blocks, the player's crit
 * chance decides crits, and the opponent's defense chance decides defended hits. PlayCoroutine
 * shows an intro and a start message, enables the targets and counts the shared timer down. It
 * ends on timeout, on _breake or on knock-out, disables targets as needed and waits for the
 * closing message before calling back. Subclasses change targeting through EnableTargets and
 * DisableTargets.
 */
using System.Collections;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	public class OpponentDefense : BaseOpponentAction
	{
		public HitTarget Target;

		/// <summary>
		/// Setting this ends the defense turn on the next frame as if the timer had run out. It is
		/// cleared before the callback.
		/// </summary>
		protected bool _breake;

		protected OpponentBehaviour _opponentBehaviour;

		public virtual void Initialize(OpponentBehaviour opponentBehaviour)
		{
			InitializeBase();
			// Every tap or auto-attack on Target goes through OnHit below.
			Target.OnHit = OnHit;
			_opponentBehaviour = opponentBehaviour;
		}

		/// <summary>
		/// With a player crit chance of 0.3, super crits happen about 3% of the time and crits 27%.
		/// The opponent's defense chance then applies only to the remaining 70%.
		/// </summary>
		protected virtual void OnHit(Vector2 position)
		{
			SingleSceneSingleton<BattleManager>.Instance.HitSpeedCounter.OnHit();
			if(_battle.OpponentTurnData.ShieldIsActive)
			{
				DefeatedAttackEffect(ref position);
			}
			else if(UnityEngine.Random.value <= _battle.PlayerTurnData.Statistics.CriticalDamageChance)
			{
				if(UnityEngine.Random.value <= 0.1f)
				{
					SuperCriticalAttack(ref position);
				}
				else
				{
					CriticalAttack(ref position);
				}
			}
			else if(UnityEngine.Random.value <= _battle.OpponentTurnData.Statistics.DefenseChance)
			{
				DefeatedAttack(ref position);
			}
			else
			{
				NormalAttack(ref position);
			}
		}

		protected void SuperCriticalAttack(ref Vector2 position)
		{
			float damage = _battle.PlayerTurnData.Statistics.Damage * 5f;
			DecreaseOpponentLife(ref damage);
			_battle.OpponentBehaviour.PlayOnSuperCriticHit();
			SuperCriticalAttackEffect(ref position);
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogPlayerSuperCriticalHit();
		}

		protected void CriticalAttack(ref Vector2 position)
		{
			float damage = _battle.PlayerTurnData.Statistics.Damage * 2f;
			DecreaseOpponentLife(ref damage);
			_battle.OpponentBehaviour.PlayOnCriticHit();
			CriticalAttackEffect(ref position);
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogPlayerCriticalHit();
		}

		protected void NormalAttack(ref Vector2 position)
		{
			float damage = _battle.PlayerTurnData.Statistics.Damage;
			DecreaseOpponentLife(ref damage);
			_battle.OpponentBehaviour.PlayOnHit();
			NormalAttackEffect(ref position, ref damage);
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogPlayerNormalHit();
		}

		protected void DefeatedAttack(ref Vector2 position)
		{
			_battle.OpponentBehaviour.PlayOnDefenseHit();
			DefeatedAttackEffect(ref position);
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogPlayerDefeatedHit();
		}

		protected override void DecreaseOpponentLife(ref float damage)
		{
			base.DecreaseOpponentLife(ref damage);
			// Every damaging hit, of any tier, also gets a chance at bonus cash for the player.
			_battle.PlayerTurnData.TryAddBonusCash();
		}

		protected virtual IEnumerator DefenseIntroCoroutine()
		{
			yield break;
		}

		protected virtual IEnumerator AfterDefenseIntroCoroutine()
		{
			yield break;
		}

		protected override IEnumerator PlayCoroutine(System.Action callback)
		{
			TimerElement timer = _battle.Timer;
			yield return StartCoroutine(DefenseIntroCoroutine());
			bool infoDone = false;
			// Targets are enabled only after this message is dismissed, so no hits land during the
			// intro.
			_battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("MAKE_HIM_CRY"), delegate
			{
				infoDone = true;
			});
			while(!infoDone)
			{
				yield return null;
			}
			yield return StartCoroutine(AfterDefenseIntroCoroutine());
			EnableTargets();
			while(true)
			{
				timer.Value -= Time.deltaTime;
				// Both the timeout and the early break take this path. The timer is clamped to 0
				// and the "ENOUGH" message starts, but the wait for it happens after the loop.
				if(timer.Value <= 0f || _breake)
				{
					timer.Value = 0f;
					DisableTargets();
					infoDone = false;
					_battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("ENOUGH"), delegate
					{
						infoDone = true;
					});
					break;
				}
				// Checked after the timeout, so a knock-out in the same frame as the timeout is
				// reported as a timeout.
				if(_battle.OpponentTurnData.Life <= 0f)
				{
					WhenOpponentIsDefeated();
					yield return new WaitForSeconds(0.5f);
					infoDone = false;
					_battle.BattleInfo.ShowKO(delegate
					{
						infoDone = true;
					});
					break;
				}
				_battle.OpponentBehaviour.Ai.DuringTheDefense(_battle.OpponentTurnData, _battle.PlayerTurnData, timer.Value);
				yield return null;
			}
			// Runs on both exits before waiting for the message, so the special attack button is
			// gone while the closing message is on screen.
			_battle.BtnUseSpecialAttack.Hide(null);
			while(!infoDone)
			{
				yield return null;
			}
			_breake = false;
			callback();
		}

		private void WhenOpponentIsDefeated()
		{
			// Targets are switched off first so no further hits land during the knock-out
			// animation.
			DisableTargets();
			SingleSceneSingleton<BattleFxManager>.Instance.OnDeath();
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_KO);
			_battle.OpponentBehaviour.PlayKnockOut();
		}

		protected virtual void EnableTargets()
		{
			SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(Target);
		}

		protected virtual void DisableTargets()
		{
			SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(Target);
		}
	}
}
