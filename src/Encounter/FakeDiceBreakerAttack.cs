using System.Collections;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	/// <summary>
	/// The attack phase of the boss whose defence is FakeDiceBreakerDefense: each attack plays,
	/// picked with even odds, the fireball duel or the beam struggle in place of the standard hits.
	/// A fireball that gets through hits its side; the beam's loser takes a super critical, which
	/// ends the phase. A boss knocked out in the duel ends it with its KO.
	/// </summary>
	public class FakeDiceBreakerAttack : OpponentAttack
	{
		public FireballsAttack Fireballs;

		public MegaBlastAttack MegaBlast;

		private bool _fireballsPicked;

		private Vector2 _hitPosition;

		public override void Initialize(OpponentBehaviour opponentBehaviour)
		{
			base.Initialize(opponentBehaviour);
			_hitPosition = new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2));
			Fireballs.OnFireballHitPlayer = () => OnHit(_hitPosition);
			Fireballs.OnFireballHitOpponent = () => HitOpponent(false);
			MegaBlast.OnPlayerLose = OnBeamLost;
			MegaBlast.OnOpponentLose = () =>
			{
				HitOpponent(true);
				EndAttack();
			};
			Fireballs.gameObject.SetActive(false);
			Fireballs.Background.SetActive(false);
			Fireballs.Ammo.gameObject.SetActive(false);
			MegaBlast.gameObject.SetActive(false);
			MegaBlast.Background.SetActive(false);
		}

		/// <summary>
		/// The duel goes on while the boss stands.
		/// </summary>
		public override IEnumerator SimulateOpponentAttck()
		{
			IEnumerator duel = _fireballsPicked ? Fireballs.SimulateAttackCoroutine() : MegaBlast.SimulateAttackCoroutine();
			while(_battle.OpponentTurnData.Life > 0f && duel.MoveNext())
			{
				yield return duel.Current;
			}
		}

		private void OnBeamLost()
		{
			Vector2 position = _hitPosition;
			if(_battle.PlayerTurnData.ShieldIsActive)
			{
				DefeatedAttack(ref position);
			}
			else
			{
				SuperCriticalAttack(ref position);
			}
			EndAttack();
		}

		/// <summary>
		/// The player's fireball deals the player's damage, a beam won five times as much, as a
		/// super critical. The opponent's shield stops both.
		/// </summary>
		private void HitOpponent(bool superCritical)
		{
			Vector2 position = _hitPosition;
			if(_battle.OpponentTurnData.ShieldIsActive)
			{
				DefeatedAttackEffect(ref position);
				_battle.Summary.LogPlayerDefeatedHit();
				return;
			}
			float damage = _battle.PlayerTurnData.Statistics.Damage * (superCritical ? 5f : 1f);
			DecreaseOpponentLife(ref damage);
			if(superCritical)
			{
				SuperCriticalAttackEffect(ref position);
				_battle.Summary.LogPlayerSuperCriticalHit();
			}
			else
			{
				NormalAttackEffect(ref position, ref damage);
				_battle.Summary.LogPlayerNormalHit();
			}
			if(_battle.OpponentTurnData.Life <= 0f && !_breakeTimer)
			{
				StartCoroutine(OpponentKnockOutCoroutine());
			}
		}

		/// <summary>
		/// The boss's KO, as the standard defence plays it; the timer waits for it, then the phase
		/// ends.
		/// </summary>
		private IEnumerator OpponentKnockOutCoroutine()
		{
			_breakeTimer = true;
			StopFireballs();
			SingleSceneSingleton<BattleFxManager>.Instance.OnDeath();
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_KO);
			_battle.OpponentBehaviour.PlayKnockOut();
			yield return new WaitForSeconds(0.5f);
			bool infoDone = false;
			_battle.BattleInfo.ShowKO(() => infoDone = true);
			while(!infoDone)
			{
				yield return null;
			}
			_breakeTimer = false;
			_battle.Timer.Value = 0f;
		}

		/// <summary>
		/// The timer stands still while the boss's KO plays; once it runs out, no fireball hits.
		/// </summary>
		protected override void RepeatEveryAttackFrame()
		{
			if(_breakeTimer)
			{
				_battle.Timer.Value += Time.deltaTime;
			}
			else if(_battle.Timer.Value <= 0f)
			{
				StopFireballs();
			}
		}

		protected override void WhenPlayerIsDefeated()
		{
			StopFireballs();
			base.WhenPlayerIsDefeated();
		}

		/// <summary>
		/// The fireballs in flight go and the player's ammo is spent, so no hit lands after the duel.
		/// </summary>
		private void StopFireballs()
		{
			if(_fireballsPicked)
			{
				Fireballs.ReturnAllFireballs();
				Fireballs.Ammo.Value = 0;
			}
		}

		/// <summary>
		/// The timer runs out at once, unless the player is knocked out and the KO is still to show.
		/// </summary>
		private void EndAttack()
		{
			if(_battle.PlayerTurnData.Life > 0f)
			{
				_battle.Timer.Value = 0f;
			}
		}

		public override void Setup()
		{
			_fireballsPicked = UnityEngine.Random.value > 0.5f;
			if(_fireballsPicked)
			{
				Fireballs.Show();
			}
			else
			{
				MegaBlast.Show();
			}
			base.Setup();
		}

		public override void Cleanup()
		{
			if(_fireballsPicked)
			{
				Fireballs.Hide();
			}
			else
			{
				MegaBlast.Hide();
			}
			base.Cleanup();
		}
	}
}
