/*
 * Runs the opponent's attack turn. PlayCoroutine plays the intro hooks, then starts
 * SimulateOpponentAttck, which lands a hit near screen centre after each random delay. Meanwhile
 * the loop counts the shared battle timer down and stops at zero or when the player's life is
 * gone. Each hit resolves in OnHit into a shield block, super critical, critical, defended or
 * normal hit. Damaging results can poison the player. Initialize must run before play so that
 * _battle and _opponentBehaviour are set. Subclasses change the outcome through the virtual hit
 * methods, the per-frame hook and the intro coroutines.
 */
using System;
using System.Collections;
using RallaLia.DiceBreaker.Battle.Decoyer;
using RallaLia.DiceBreaker.Character;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	public class OpponentAttack : BaseOpponentAction
	{
		[NonSerialized]
		public bool IsPlayingCinematic;

		/// <summary>
		/// While true, the timer reaching zero does not end the attack, though the timer keeps
		/// going below zero. It is reset to false when the turn ends.
		/// </summary>
		protected bool _breakeTimer;

		/// <summary>
		/// Radius in scene units, multiplied by QualityManager.SCALE, of the circle around the
		/// screen centre where simulated hits land.
		/// </summary>
		public int HitCircleRadius = 150;

		public Vector2 HitCircleCentreOffset = new Vector2(0f, 0f);

		protected OpponentBehaviour _opponentBehaviour;

		protected bool _isPlaying;

		public virtual void Initialize(OpponentBehaviour opponentBehaviour)
		{
			InitializeBase();
			_opponentBehaviour = opponentBehaviour;
		}

		public virtual float AttackTimeModificator(float time)
		{
			return time;
		}

		/// <summary>
		/// The checks run in a fixed order. An active player shield blocks everything. Next comes
		/// the opponent's crit roll, and within a crit a 10% roll for a super crit. Then comes the
		/// player's defense roll, and otherwise a normal hit. With a crit chance of 0.2, super
		/// crits happen about 2% of the time and crits 18%. Defense only rolls for the remaining
		/// 80%.
		/// </summary>
		protected virtual void OnHit(Vector2 position)
		{
			SingleSceneSingleton<BattleManager>.Instance.HitSpeedCounter.OnHit();
			if(_battle.PlayerTurnData.ShieldIsActive)
			{
				DefeatedAttackEffect(ref position);
			}
			else if(UnityEngine.Random.value <= _battle.OpponentTurnData.Statistics.CriticalDamageChance)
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
			else if(UnityEngine.Random.value <= _battle.PlayerTurnData.Statistics.DefenseChance)
			{
				DefeatedAttack(ref position);
			}
			else
			{
				NormalAttack(ref position);
			}
		}

		protected virtual void SuperCriticalAttack(ref Vector2 position)
		{
			// Five times base damage: with Damage 10 the player loses 50.
			float damage = _battle.OpponentTurnData.Statistics.Damage * 5f;
			DecreasePlayerLife(ref damage);
			_battle.PlayerBehaviour.PlayOnSuperCriticHit();
			SuperCriticalAttackEffect(ref position);
			TryPoisonPlayer();
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogOpponentSuperCriticalHit();
		}

		protected virtual void CriticalAttack(ref Vector2 position)
		{
			// Double damage: with Damage 10 the player loses 20.
			float damage = _battle.OpponentTurnData.Statistics.Damage * 2f;
			DecreasePlayerLife(ref damage);
			_battle.PlayerBehaviour.PlayOnCriticHit();
			CriticalAttackEffect(ref position);
			TryPoisonPlayer();
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogOpponentCriticalHit();
		}

		protected virtual void NormalAttack(ref Vector2 position)
		{
			float damage = _battle.OpponentTurnData.Statistics.Damage;
			DecreasePlayerLife(ref damage);
			_battle.PlayerBehaviour.PlayOnHit();
			NormalAttackEffect(ref position, ref damage);
			TryPoisonPlayer();
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogOpponentNormalHit();
		}

		protected virtual void DefeatedAttack(ref Vector2 position)
		{
			_battle.PlayerBehaviour.PlayOnDefenseHit();
			DefeatedAttackEffect(ref position);
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogOpponentDefeatedHit();
		}

		protected void TryPoisonPlayer()
		{
			// Poisoning is possible only when the opponent holds the enable_poisoning item. Its
			// level sets the chance, which is rolled on each damaging hit.
			ItemLevel levelOfItemType = _battle.OpponentTurnData.GetLevelOfItemType(ItemType.enable_poisoning);
			if(levelOfItemType != ItemLevel.None)
			{
				float poisonChance = Singleton<GameManager>.Instance.GetPoisonChance(levelOfItemType);
				if(poisonChance >= UnityEngine.Random.value)
				{
					PoisonPlayer(levelOfItemType);
				}
			}
		}

		protected void PoisonPlayer(ItemLevel poisonLevel)
		{
			// The effect plays only when AddModifire reports that the modifier was added.
			if(_battle.PlayerTurnData.AddModifire(new PoisonModifire(poisonLevel, false)))
			{
				SingleSceneSingleton<BattleFxManager>.Instance.OnPoison();
			}
		}

		protected override IEnumerator PlayCoroutine(Action callback)
		{
			TimerElement timer = _battle.Timer;
			yield return StartCoroutine(AttackIntroCoroutine());
			yield return StartCoroutine(AfterAttackIntroCoroutine());
			// The hit simulation runs as a separate coroutine while this loop owns the timer, so
			// it must be stopped on both exits.
			Coroutine attack = StartCoroutine(SimulateOpponentAttck());
			_isPlaying = true;
			while(true)
			{
				timer.Value -= Time.deltaTime;
				RepeatEveryAttackFrame();
				// The timer check comes before the knock-out check, so if both happen in the same
				// frame the turn ends as a timeout with no KO.
				if(timer.Value <= 0f && !_breakeTimer)
				{
					timer.Value = 0f;
					StopCoroutine(attack);
					break;
				}
				if(_battle.PlayerTurnData.Life <= 0f)
				{
					StopCoroutine(attack);
					WhenPlayerIsDefeated();
					// The half-second wait lets the knock-out animation start before the KO
					// banner. The turn finishes only once the banner reports it is done.
					yield return new WaitForSeconds(0.5f);
					bool infoDone = false;
					_battle.BattleInfo.ShowKO(delegate
					{
						infoDone = true;
					});
					while(!infoDone)
					{
						yield return null;
					}
					break;
				}
				_battle.OpponentBehaviour.Ai.DuringTheAttack(_battle.OpponentTurnData, _battle.PlayerTurnData, timer.Value);
				yield return null;
			}
			_isPlaying = false;
			_breakeTimer = false;
			// The callback runs only after both flags are reset, so a new turn started from it
			// begins clean.
			callback();
		}

		protected virtual void WhenPlayerIsDefeated()
		{
			SingleSceneSingleton<BattleFxManager>.Instance.OnDeath();
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_KO);
			_battle.PlayerBehaviour.PlayKnockOut();
		}

		protected virtual void RepeatEveryAttackFrame()
		{
		}

		protected virtual IEnumerator AttackIntroCoroutine()
		{
			yield break;
		}

		protected virtual IEnumerator AfterAttackIntroCoroutine()
		{
			yield break;
		}

		public virtual IEnumerator SimulateOpponentAttck()
		{
			IsPlayingCinematic = false;
			float min = _battle.OpponentTurnData.Statistics.AttackMinDelay;
			float max = _battle.OpponentTurnData.Statistics.AttackMaxDelay;
			int screenHalfWidth = Screen.width / 2;
			int screenHalfHeight = Screen.height / 2;
			float randomDelay = 0f;
			while(true)
			{
				// The delay is added to whatever is left, so time overshot in the last frame,
				// which leaves a negative remainder, shortens the next wait. With min 0.5, max 1.5
				// and a roll of 0.5, the wait is 1.0 s.
				randomDelay += Mathf.Lerp(min, max, UnityEngine.Random.value);
				while(randomDelay > 0f)
				{
					randomDelay -= Time.deltaTime;
					yield return null;
				}
				SimulateHit(ref screenHalfWidth, ref screenHalfHeight);
			}
		}

		private void SimulateHit(ref int screenHalfWidth, ref int screenHalfHeight)
		{
			// A random point inside the scaled circle, shifted to the screen-centre pixel
			// coordinates passed in.
			Vector2 onBoardPosition = UnityEngine.Random.insideUnitCircle * HitCircleRadius * QualityManager.SCALE;
			onBoardPosition.x += screenHalfWidth;
			onBoardPosition.y += screenHalfHeight;
			OnHit(onBoardPosition);
		}

		public virtual void Stop()
		{
			StopAllCoroutines();
		}
	}
}
