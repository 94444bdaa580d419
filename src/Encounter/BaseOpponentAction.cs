using System;
using System.Collections;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	/// <summary>
	/// Base of the opponent's attack and defense phases: the battle state calls Setup while the
	/// screen is covered, then Play, and Cleanup once it is covered again. The damage paths lower
	/// the life on the battle's turn data, whose setter sends the life message.
	/// </summary>
	public abstract class BaseOpponentAction : MonoBehaviour
	{
		private const float CRITICAL_SHAKE = 0.3f;
		private const float SUPER_CRITICAL_SHAKE = 0.8f;

		protected BattleManager _battle;

		/// <summary>
		/// The player's own shield; a boss attack lends the player the shield of its chibi avatar
		/// until Cleanup.
		/// </summary>
		private ShieldEffect _playerShield;

		protected void InitializeBase()
		{
			_battle = SingleSceneSingleton<BattleManager>.Instance;
			_playerShield = _battle.PlayerBehaviour.Shield;
		}

		public void Play(Action callback)
		{
			StartCoroutine(PlayCoroutine(callback));
		}

		protected abstract IEnumerator PlayCoroutine(Action callback);

		/// <summary>
		/// Subclasses swap their scenery and the player's shield first, so a shield that is still up
		/// shows on the avatar that will be on screen.
		/// </summary>
		public virtual void Setup()
		{
			if(_battle.PlayerTurnData.ShieldIsActive)
			{
				_battle.PlayerBehaviour.Shield.Show();
			}
		}

		public virtual void Cleanup()
		{
			_battle.PlayerBehaviour.Shield = _playerShield;
		}

		protected virtual void DecreasePlayerLife(ref float damage)
		{
			_battle.PlayerTurnData.Life -= damage;
		}

		protected virtual void DecreaseOpponentLife(ref float damage)
		{
			// Added before the life changes: the life message makes the special attack button
			// read it.
			_battle.PlayerTurnData.CumulateDamage += damage;
			_battle.OpponentTurnData.Life -= damage;
		}

		/// <summary>
		/// A hit that deals no damage (a damage modifier can take it to zero) looks blocked.
		/// </summary>
		protected void NormalAttackEffect(ref Vector2 position, ref float damage)
		{
			if(damage <= 0f)
			{
				DefeatedAttackEffect(ref position);
				return;
			}
			SingleSceneSingleton<BattleFxManager>.Instance.OnNormalHit(position);
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_HIT);
		}

		protected void CriticalAttackEffect(ref Vector2 position)
		{
			SingleSceneSingleton<BattleFxManager>.Instance.OnNormalHit(position);
			SingleSceneSingleton<BattleFxManager>.Instance.ShakeCamera(CRITICAL_SHAKE);
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_HIT);
		}

		protected void SuperCriticalAttackEffect(ref Vector2 position)
		{
			SingleSceneSingleton<BattleFxManager>.Instance.OnNormalHit(position);
			SingleSceneSingleton<BattleFxManager>.Instance.ShakeCamera(SUPER_CRITICAL_SHAKE);
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_HIT);
		}

		protected void DefeatedAttackEffect(ref Vector2 position)
		{
			SingleSceneSingleton<BattleFxManager>.Instance.OnBlockedHit(position);
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_HIT_DEFENDED);
		}
	}
}
