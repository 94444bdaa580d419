/*
 * Puts a movable wall in front of the opponent during the player's turn. While the wall stands,
 * only the wall's hit target is auto-attackable, and hits on it do no damage. The wall's removed
 * and returned callbacks switch between the wall target and the opponent's own target. Setup
 * places the wall at x = -10 and shows it, Cleanup hides it, and a hint message plays before the
 * first defense only.
 */
using System.Collections;
using RallaLia.DiceBreaker.Encounter.Reward;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	public class MegaLeaderDefense : OpponentDefense
	{
		public LivingWall Wall;

		public HitTarget WallHitTarget;

		private bool _defenseTooltip = true;

		public override void Initialize(OpponentBehaviour opponentBehaviour)
		{
			base.Initialize(opponentBehaviour);
			// The base call has already wired the opponent's own Target, so this adds the wall's
			// target to the same hit counter.
			WallHitTarget.OnHit = OnWallHit;
		}

		private void WallReturned()
		{
			// The wall is back, so attacks go to the wall again and the opponent's own target is
			// switched off.
			SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(WallHitTarget);
			base.DisableTargets();
		}

		private void WallRemoved()
		{
			// With the wall gone, the opponent's own target becomes hittable and takes real damage
			// through the base OnHit.
			SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(WallHitTarget);
			base.EnableTargets();
		}

		private void OnWallHit(Vector2 position)
		{
			SingleSceneSingleton<BattleManager>.Instance.HitSpeedCounter.OnHit();
			Wall.OnHit();
			// Hitting the wall deals no damage. It only counts the hit, reacts on the wall and
			// plays the blocked-hit effect.
			DefeatedAttackEffect(ref position);
		}

		protected override IEnumerator AfterDefenseIntroCoroutine()
		{
			if(_defenseTooltip)
			{
				// Cleared before the message shows, so only the first defense played by this
				// instance shows the hint.
				_defenseTooltip = false;
				bool infoDone = false;
				_battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("s_move_the_goons"), delegate
				{
					infoDone = true;
				});
				while(!infoDone)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// This does not call the base method, so the opponent's own Target stays off until the
		/// wall reports it has been removed.
		/// </summary>
		protected override void EnableTargets()
		{
			Wall.OnProtectionRemovedCallback = WallRemoved;
			Wall.OnProtectionReturnedCallback = WallReturned;
			SingleSceneSingleton<AutoAttackManager>.Instance.EnableTarget(WallHitTarget);
		}

		protected override void DisableTargets()
		{
			Wall.OnProtectionRemovedCallback = null;
			Wall.OnProtectionReturnedCallback = null;
			SingleSceneSingleton<AutoAttackManager>.Instance.DisableTarget(WallHitTarget);
			// Also clears the callbacks, so wall movement after the turn no longer switches
			// targets.
			base.DisableTargets();
		}

		public override void Setup()
		{
			Vector3 localPosition = Wall.transform.localPosition;
			// Only x is reset. y and z keep their scene values, so the wall starts each turn from
			// the same horizontal spot.
			localPosition.x = -10f;
			Wall.transform.localPosition = localPosition;
			Wall.gameObject.SetActive(true);
			base.Setup();
		}

		public override void Cleanup()
		{
			Wall.gameObject.SetActive(false);
			base.Cleanup();
		}
	}
}
