/*
 * A boss defence where a mummy shields a hidden "fake Dice Breaker" avatar until the player has
 * cut the mummy enough times. Setup hides the avatar, shows the mummy and loads the cut counter
 * from ProtectorHits, which the difficulty setting overwrites once the BattleManager has
 * initialised. Each cut lowers the counter. When it reaches zero, the mummy plays its death
 * animation, the avatar is revealed, and auto-attack moves from the mummy's hit target to the real
 * Target. Taps on the mummy count as blocked hits and never lower the counter. Cleanup leaves the
 * avatar visible and the mummy hidden.
 */
using UnityEngine;
using RallaLia.DiceBreaker.Encounter;

namespace RallaLia.DiceBreaker.Encounter {
	public class FakeDiceBreakerDefense : OpponentDefense {

		static public int IDLE_HASH = Animator.StringToHash("IDLE");
		static public int HIT_HASH = Animator.StringToHash("HIT");
		static public int DEATH_HASH = Animator.StringToHash("DEATH");

		[Header("Audio"), SerializeField]
		public AudioClip[] CLIP_SWIPE_CUT;

		[Header("References"), SerializeField]
		public OpponentBehaviour FakeDiceBreakerBehaviour;
		[SerializeField] public GameObject Mummy;
		[SerializeField] public Animator MummyTargetAnimator;
		[SerializeField] public HitTarget MummyHitTarget;
		[SerializeField] public CutTarget MummyCutTarget;

		[Header ("Properties")]
		public int ProtectorHits = 10;

		private int _protectorHitsLeft;

		private bool _defenseTooltip = true;

		public void Awake() {
			// Reading configuration is deferred until the BattleManager is initialised, because
			// GetConfiguration reads its Dificulty.
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}
		private void GetConfiguration() {
			// This replaces the inspector value, so the inspector value is only a default. Setup
			// copies ProtectorHits into the counter, so the value must be set before Setup runs.
			ProtectorHits = Singleton<GameManager>.Instance.GetFakeDiceBreakerDefense_ProtectorHits(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
		}
		public override void Initialize(OpponentBehaviour opponentBehaviour) {
			base.Initialize(opponentBehaviour);
			MummyHitTarget.OnHit = OnHitMummy;
			MummyCutTarget.OnCut = OnCutMummy;
		}
		/// <summary>
		/// With ProtectorHits = 10, cuts 1 to 9 leave 9 down to 1 hits and play HIT. The tenth cut
		/// brings the counter to 0 and takes the reveal branch. A ProtectorHits of 1 or less
		/// reveals on the first cut.
		/// </summary>
		private void OnCutMummy() {
			_protectorHitsLeft--;

			// Random SFX
			Singleton<SoundManager>.Instance.PlaySFX(CLIP_SWIPE_CUT);

			if (_protectorHitsLeft > 0) {
				AnimatorHelper.PlayFromBegining(MummyTargetAnimator, HIT_HASH);
			} else {
				//Show Fake Dice Breaker
				FakeDiceBreakerBehaviour.TargetAvatar.SetActive(true);
				FakeDiceBreakerBehaviour.PlayOnHit();
				// Play animation and Start a attack
				AnimatorHelper.PlayFromBegining(MummyTargetAnimator, DEATH_HASH);

				// Attacks are switched from the mummy to the opponent's own Target, and the cut
				// target is turned off as well.
				SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(Target);
				SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(MummyHitTarget);
				MummyCutTarget.Disable();
			}

		}
		/// <summary>
		/// A tap on the mummy gives bonus cash and counts toward hit speed, but it plays the
		/// blocked-hit effect and leaves _protectorHitsLeft unchanged. Only cuts open the defence.
		/// </summary>
		private void OnHitMummy(Vector2 position) {
			_battle.PlayerTurnData.TryAddBonusCash();
			SingleSceneSingleton<BattleManager>.Instance.HitSpeedCounter.OnHit();
			SingleSceneSingleton<BattleFxManager>.Instance.OnBlockedHit(position);
			// Random SFX
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_HIT_DEFENDED);

			// Play protect ANIMATION
			AnimatorHelper.PlayFromBegining(MummyTargetAnimator, HIT_HASH);
		}

		/// <summary>
		/// Both mummy targets are enabled together. The hit target goes through AutoAttackManager,
		/// while the cut target is enabled directly.
		/// </summary>
		protected override void EnableTargets() {
			SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(MummyHitTarget);
			MummyCutTarget.Enable();
		}

		protected override void DisableTargets() {
			MummyCutTarget.Disable();
			SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(MummyHitTarget);
			base.DisableTargets();
		}

		public override void Setup() {
			FakeDiceBreakerBehaviour.TargetAvatar.SetActive(false);
			Mummy.SetActive(true);
			// The counter is reset on every Setup, so each defence phase starts at the full hit
			// count.
			_protectorHitsLeft = ProtectorHits;
			DisableTargets();
		}

		public override void Cleanup() {
			FakeDiceBreakerBehaviour.TargetAvatar.SetActive(true);
			Mummy.SetActive(false);
		}

		protected override System.Collections.IEnumerator AfterDefenseIntroCoroutine() {
			// _defenseTooltip is per instance, so the slash hint is shown only on the first
			// defence of this component. The coroutine waits until the message callback sets
			// infoDone.
			if (_defenseTooltip) {
				_defenseTooltip = false;
				bool infoDone = false;
				_battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_slash"), () => { infoDone = true; });
				while (!infoDone) { yield return null; }
			}
			yield break;
		}
	}
}
