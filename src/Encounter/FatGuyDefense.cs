/*
 * A defence where a car shields the opponent: the player must wreck it with taps and then swipe it
 * away. The intro coroutine resets the hit counter, shows the fresh car and disables every target
 * before the SHOW animation plays. Each tap plays hit feedback and lowers the counter. When the
 * counter drops below 1, the car turns into the damaged model and its swipe target is enabled. A
 * downward swipe then hides the car and lets auto-attack reach the opponent's Target.
 */
using UnityEngine;
using System.Collections;
using RallaLia.DiceBreaker.Encounter;

namespace RallaLia.DiceBreaker.Encounter {
	public class FatGuyDefense : OpponentDefense {
		static public int SHOW_HASH = Animator.StringToHash("SHOW");
		static public int HIDE_HASH = Animator.StringToHash("HIDE");

		[Header("Audio")]
		public AudioClip CLIP_CAR_HIT;

		[Header("References")]
		public GameObject ProtectorTargetAvatar;
		public GameObject FreshCar;
		public GameObject DamagedCar;
		public Animator ProtectorTargetAnimator;
		public HitTarget ProtectorHitTarget;
		public SwipeTarget ProtectorSwipeTarget;

		[Header("Properties")]
		public float ProtectorHits = 10f;

		private float _protectorHitsLeft;

		private bool _defenseTooltip = true;

		public void Awake() {
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}
		private void GetConfiguration() {
			ProtectorHits = Singleton<GameManager>.Instance.GetFatGuyDefense_ProtectorHits(SingleSceneSingleton<BattleManager>.Instance.Dificulty);

		}
		public override void Initialize(OpponentBehaviour opponentBehaviour) {
			base.Initialize(opponentBehaviour);
			ProtectorHitTarget.OnHit = OnHitProtector;
			ProtectorSwipeTarget.OnSwipe = OnSwipeProtector;
		}
		private void OnSwipeProtector(float velocity) {
			// Only a swipe with negative velocity opens the defence; positive swipes do nothing.
			if (velocity < 0f) {
				// Play animation and Start a attack
				AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, HIDE_HASH);

				SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(Target);
			}
		}
		private void OnHitProtector(Vector2 position) {
			_battle.PlayerTurnData.TryAddBonusCash();
			SingleSceneSingleton<BattleManager>.Instance.HitSpeedCounter.OnHit();
			SingleSceneSingleton<BattleFxManager>.Instance.OnNormalHit(position);
			Singleton<SoundManager>.Instance.PlaySFX(CLIP_CAR_HIT);

			// Play protect ANIMATION
			AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, AvatarBaseBehaviour.HIT_HASH);

			// Once the counter reaches 0, further taps still play feedback but stop decrementing.
			// With 10 hits, the tenth tap brings it to 0, which is below 1, so the car swap
			// happens once at that point.
			if (_protectorHitsLeft > 0) {
				_protectorHitsLeft--;
				if (_protectorHitsLeft < 1f) {
					FreshCar.SetActive(false);
					DamagedCar.SetActive(true);
					ProtectorSwipeTarget.Enable();
				}

			}
		}
		protected override System.Collections.IEnumerator DefenseIntroCoroutine() {
			// The counter is reset here, in the intro, rather than in Setup, so every defence
			// intro starts with an undamaged car.
			_protectorHitsLeft = ProtectorHits;
			ProtectorTargetAvatar.SetActive(true);
			FreshCar.SetActive(true);
			DamagedCar.SetActive(false);

			// Targets are disabled before the SHOW animation, so the car cannot be hit while it is
			// appearing.
			DisableTargets();
			yield return StartCoroutine(AnimatorHelper.PlayFromBegining(ProtectorTargetAnimator, SHOW_HASH, null));
		}

		protected override System.Collections.IEnumerator AfterDefenseIntroCoroutine() {
			if (_defenseTooltip) {
				_defenseTooltip = false;
				bool infoDone = false;
				_battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_damage_it_and_swipe"), () => { infoDone = true; });
				while (!infoDone) { yield return null; }
			}
			yield break;
		}

		/// <summary>
		/// Only the tap target is enabled at first; the swipe target waits until the car is
		/// damaged.
		/// </summary>
		protected override void EnableTargets() {
			SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(ProtectorHitTarget);
		}

		protected override void DisableTargets() {
			// The swipe target is disabled here as well, so a damaged car left over from earlier
			// cannot be swiped while targets are off.
			ProtectorSwipeTarget.Disable();
			SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(ProtectorHitTarget);
			base.DisableTargets();
		}
		public override void Cleanup() {
			if (ProtectorTargetAvatar.activeSelf) {
				ProtectorTargetAvatar.SetActive(false);
			}
			base.Cleanup();
		}
	}
}
