using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	/// <summary>
	/// A fighter on the battle screen: its animator plays the reactions to hits, and its damage
	/// indicators show more wear as its life goes down.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public abstract class AvatarBaseBehaviour : VisualElement
	{
		public static int INTRO_HASH = Animator.StringToHash("INTRO");
		public static int HIT_HASH = Animator.StringToHash("HIT");
		public static int DEFENSE_HASH = Animator.StringToHash("DEFENSE");
		public static int DEATH_HASH = Animator.StringToHash("DEATH");
		private static int CRITIC_HIT_HASH = Animator.StringToHash("CRITIC_HIT");
		private static int SUPER_CRITIC_HIT_HASH = Animator.StringToHash("SUPER_CRITIC_HIT");

		public GameObject TargetAvatar;

		/// <summary>
		/// Shown while the fighter's shield is up. A boss attack may swap in the shield of the
		/// avatar it puts on screen.
		/// </summary>
		public ShieldEffect Shield;

		/// <summary>
		/// The aura shown while the fighter charges energy before an attack.
		/// </summary>
		public GameObject EnergyAura;

		public DamageLevelIndicator[] DamageIndicators = new DamageLevelIndicator[0];

		private Animator _animator;

		/// <summary>
		/// True while the battle intro plays.
		/// </summary>
		public bool IsPlayingCinematic
		{
			get;
			private set;
		}

		protected override void InitializeOnAwake()
		{
			base.InitializeOnAwake();
			_animator = GetComponent<Animator>();
		}

		public void PlayBattleIntro()
		{
			// An inactive object runs no coroutine, and the intro would never end.
			if(gameObject.activeInHierarchy)
			{
				IsPlayingCinematic = true;
				StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, INTRO_HASH, () => IsPlayingCinematic = false));
			}
		}

		public void PlayChargingEnergy()
		{
			EnergyAura.SetActive(true);
		}

		public void StopChargingEnergy()
		{
			EnergyAura.SetActive(false);
		}

		public void PlayOnHit()
		{
			AnimatorHelper.PlayFromBegining(_animator, HIT_HASH);
		}

		public void PlayOnCriticHit()
		{
			AnimatorHelper.PlayFromBegining(_animator, CRITIC_HIT_HASH);
		}

		public void PlayOnSuperCriticHit()
		{
			AnimatorHelper.PlayFromBegining(_animator, SUPER_CRITIC_HIT_HASH);
		}

		public void PlayOnDefenseHit()
		{
			AnimatorHelper.PlayFromBegining(_animator, DEFENSE_HASH);
		}

		public void PlayKnockOut()
		{
			AnimatorHelper.PlayFromBegining(_animator, DEATH_HASH);
		}

		/// <summary>
		/// An indicator shows once the life share falls below its MaxLifeLevel.
		/// </summary>
		public void RefreshDamageIndicators(CharacterTurnData turnData)
		{
			for(int i = 0; i < DamageIndicators.Length; i++)
			{
				DamageIndicators[i].Target.enabled = DamageIndicators[i].MaxLifeLevel > turnData.LifeNormalized;
			}
		}
	}
}
