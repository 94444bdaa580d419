/*
 * An attack phase in which falling "sumo" objects pile onto a chibi avatar and make the opponent's
 * attacks hurt more. During each attack frame, EmitSumo may pull one sumo from a pool. A sumo
 * landing raises the counter and swiping one away lowers it. RefreshWeight passes the counter as a
 * fraction of MaxSumos to the avatar's WEIGHT animator float, and DecreasePlayerLife scales damage
 * exponentially with the same counter. Setup swaps in the chibi avatar, its shield and a custom
 * background. Cleanup returns all sumos and restores the battle background.
 */
using System.Collections;
using UnityEngine;
using RallaLia.DiceBreaker.Encounter;

namespace RallaLia.DiceBreaker.Encounter {
	public class FatGuyAttack : OpponentAttack {
		static private int WEIGHT_HASH = Animator.StringToHash("WEIGHT");

		[Header("Prefabs")]
		public GameObject SumoPrefab;

		[Header("Sumo")]
		public Transform SumoParentTransform;
		/// <summary>
		/// This is the cap on landed sumos before emission pauses, and the divisor for the weight
		/// ratio. GetConfiguration overwrites the inspector value based on difficulty.
		/// </summary>
		[Range(1, 20)] public int MaxSumos = 10;

		private ObjectPool<SwipeSumo> _sumoPool;
		private int _sumosCounter;

		[Header("FatGuyBackground")]
		public GameObject Background;

		[Header("ChibiDiceRanger")]
		public GameObject ChibiDiceRangerAvatar;
		public ShieldEffect ChibiDiceRangerShield;
		private Animator _chibiDiceRangerAnimator;

		[Header("Attack")]
		public float TimeModifire = 1f;
		public float SumoEmitRate = 0.3f;
		/// <summary>
		/// Seconds accumulated since the last sumo was emitted, compared against SumoEmitRate.
		/// </summary>
		protected float _sumoEmitCounter;

		private bool _attackTooltip = true;

		public void Awake() {
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}
		private void GetConfiguration() {
			TimeModifire = Singleton<GameManager>.Instance.GetFatGuy_Attack_TimeModifire(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			SumoEmitRate = Singleton<GameManager>.Instance.GetFatGuyAttack_SumoEmitRate(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			MaxSumos = Singleton<GameManager>.Instance.GetFatGuyAttack_MaxSumos(SingleSceneSingleton<BattleManager>.Instance.Dificulty);

		}
		public override void Initialize(OpponentBehaviour opponentBehaviour) {
			base.Initialize(opponentBehaviour);

			// The pool holds 20 sumos. Its per-instance callback subscribes the fall and swipe
			// handlers once, when each instance is set up, rather than on every reuse.
			_sumoPool = new ObjectPool<SwipeSumo>(SumoPrefab, 20, (SwipeSumo sumo) => {
				sumo.OnFallDown += OnSumoFall;
				sumo.OnSwipeOut += OnSumoSwipe;
			}, SumoParentTransform);
			_chibiDiceRangerAnimator = ChibiDiceRangerAvatar.GetComponent<Animator>();
			Background.SetActive(false);
			ChibiDiceRangerAvatar.SetActive(false);
		}

		/// <summary>
		/// The opponent's attack time is lengthened by a flat amount; for example, 5 plus a
		/// TimeModifire of 1 gives 6.
		/// </summary>
		public override float AttackTimeModificator(float time) {
			return time + TimeModifire;
		}

		protected virtual void OnSumoFall() {
			_sumosCounter++;
			RefreshWeight();
		}

		protected virtual void OnSumoSwipe() {
			_sumosCounter--;
			RefreshWeight();
		}

		private void RefreshWeight() {
			// Example: 3 landed sumos with MaxSumos 10 give a ratio of 0.3. The cast to float
			// avoids integer division, which would give 0.
			float childsRatio = ((float)_sumosCounter) / ((float)MaxSumos);
			_chibiDiceRangerAnimator.SetFloat(WEIGHT_HASH, childsRatio);
		}

		protected override void SuperCriticalAttack(ref Vector2 position) {
			base.SuperCriticalAttack(ref position);
			// All three hit variants first run the base attack and then restart the chibi's HIT
			// animation. A defeated attack plays DEFENSE instead.
			AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.HIT_HASH);
		}

		protected override void CriticalAttack(ref Vector2 position) {
			base.CriticalAttack(ref position);
			AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.HIT_HASH);
		}

		protected override void NormalAttack(ref Vector2 position) {
			base.NormalAttack(ref position);
			AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.HIT_HASH);
		}

		protected override void DefeatedAttack(ref Vector2 position) {
			base.DefeatedAttack(ref position);
			AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.DEFENSE_HASH);
		}

		protected override void DecreasePlayerLife(ref float damage) {
			// The multiplier is 0.5 times 1.5 raised to the number of landed sumos. With 0 sumos,
			// damage is halved; with 2, it is multiplied by 1.125; with 10, by about 28.8.
			float multiplier = 0.5f * Mathf.Pow(1.5f, (float)_sumosCounter);
			damage *= multiplier;
			base.DecreasePlayerLife(ref damage);
		}

		protected override void RepeatEveryAttackFrame() {
			// The emitter runs before the base frame logic, once per attack frame.
			EmitSumo();
			base.RepeatEveryAttackFrame();
		}

		protected override void WhenPlayerIsDefeated() {
			AnimatorHelper.PlayFromBegining(_chibiDiceRangerAnimator, AvatarBaseBehaviour.DEATH_HASH);
		}

		protected void EmitSumo() {
			_sumoEmitCounter += Time.deltaTime;
			// The cap compares landed sumos, so sumos still falling are not counted. At most one
			// sumo is emitted per frame, and resetting the counter to 0 discards any extra
			// accumulated time.
			if (_sumosCounter < MaxSumos && _sumoEmitCounter >= SumoEmitRate) {
				SwipeSumo sumo = _sumoPool.GetInstance();
				sumo.gameObject.SetActive(true);
				sumo.StartFalling();
				_sumoEmitCounter = 0;
			}
		}

		protected override System.Collections.IEnumerator AttackIntroCoroutine() {
			yield return new WaitForSeconds(0.58f);
		}

		public override void Setup() {
			// Starting the timer at the full rate makes the first attack frame emit a sumo
			// immediately. The weight is refreshed to 0 so that the previous phase's pose does not
			// carry over.
			_sumoEmitCounter = SumoEmitRate;
			_sumosCounter = 0;
			RefreshWeight();
			_battle.PlayerBehaviour.Hide();
			// Hits during this phase are blocked through the chibi's shield instead of the
			// player's usual one.
			_battle.PlayerBehaviour.Shield = ChibiDiceRangerShield;

			Background.SetActive(true);
			SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Hide();
			ChibiDiceRangerAvatar.SetActive(true);
			// Rebind resets the animator to its default state after reactivation, before
			// base.Setup starts the phase.
			_chibiDiceRangerAnimator.Rebind();
			base.Setup();
		}

		public override void Cleanup() {
			// Every pooled sumo is recalled, including any still falling, before the scene is
			// switched back.
			_sumoPool.ReturnAllInstances();

			Background.SetActive(false);
			SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Show();
			ChibiDiceRangerAvatar.SetActive(false);
			base.Cleanup();
		}

		protected override System.Collections.IEnumerator AfterAttackIntroCoroutine() {
			if (_attackTooltip) {
				_attackTooltip = false;
				bool infoDone = false;
				_battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_make_the_fatties_fly"), () => { infoDone = true; });
				while (!infoDone) { yield return null; }
			}
			yield break;
		}
	}
}
