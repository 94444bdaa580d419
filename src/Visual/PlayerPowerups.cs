/*
 * Shows one status icon per kind of active modifier, for the player or the opponent as chosen by
 * IsPlayer. On each ModifiresListChanged message it rescans that side's modifier list from
 * BattleManager, sets every icon's visibility, and plays the status alert once if any icon
 * changed. Hide waits in a coroutine until no icon is animating, and a Show in the meantime
 * cancels that wait. A NotifyOnModifire message for poisoning plays the poison icon's notify
 * animation and shakes the camera after a short delay. Both listeners are added in Start and
 * removed in OnDestroy by their stored IDs.
 */
using System;
using System.Collections;
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;
using SimpleMessageSystem;

namespace RallaLia.DiceBreaker.Visual 
{
	public class PlayerPowerups : VisualElement 
	{
		public PowerupIcon DamageUp;
		public PowerupIcon DamageDown;
		public PowerupIcon ClockSpeedAlert;
		public PowerupIcon ClockDirectionAlert;
		public PowerupIcon ClockSectionsAlert;
		public PowerupIcon ClockRandomAlert;
		public PowerupIcon CriticalDamageChanceUp;
		public PowerupIcon DefenseUp;
		public PowerupIcon DefenseDown;
		public PowerupIcon PoisonAlert;
		public PowerupIcon AttackTimeUp;
		public PowerupIcon BonusUp;
		public PowerupIcon Harmonizer;

		public bool IsPlayer;

		private uint _listnerOnPowerupsChangedId, _listnerNotifyOnModifireId;

		/// <summary>
		/// Set by Show and cleared by Hide; a DelayedHide that is still waiting sees it set and
		/// skips the hide.
		/// </summary>
		private bool _breakeHiding;

		public PlayerPowerups() : base () {}

		public override bool StartAsDeactivated {
			get {
				return false;
			}
		}

		private void OnPowerupsChanged(Message m)
		{
			// The flags start false on every message, so an icon whose modifier has left the list
			// is hidden again; duplicate modifiers just set the same flag.
			bool damageUp = false;
			bool damageDown = false;
			bool clockSpeed = false;
			bool clockDirection = false;
			bool clockSections = false;
			bool clockRandom = false;
			bool criticalDamage = false;
			bool defenseUp = false;
			bool defenseDown = false;
			bool poison = false;
			bool attackTime = false;
			bool bonus = false;
			bool harmonizer = false;

			var modifires = IsPlayer ? 
				BattleManager.Instance.PlayerTurnData.Modifires : 
				BattleManager.Instance.OpponentTurnData.Modifires;

			// Each modifier sets at most one flag, the first type in this chain that it matches;
			// types not listed are ignored.
			for (int i = 0; i < modifires.Count; i++) {
				if (modifires[i] is IncreaseDamageModifire) {
					damageUp = true;
				}
				else if (modifires[i] is DecreaseDamageModifire) {
					damageDown = true;
				}
				else if (modifires[i] is JudgmentClockHandSpeedModifire) {
					clockSpeed = true;
				}
				else if (modifires[i] is JudgmentClockHandDirectionModifire) {
					clockDirection = true;
				}
				else if (modifires[i] is DecreaseHitSectionsModifire) {
					clockSections = true;
				}
				else if (modifires[i] is JudgmentClockHandRandomSpeedModifire) {
					clockRandom = true;
				}
				else if (modifires[i] is IncreaseCriticalDamageChanceModifire) {
					criticalDamage = true;
				}
				else if (modifires[i] is IncreaseDefenseChanceModifire) {
					defenseUp = true;
				}
				else if (modifires[i] is DecreaseDefenseModifire) {
					defenseDown = true;
				}
				else if (modifires[i] is PoisonModifire) {
					poison = true;
				}
				else if (modifires[i] is IncreaseAttackTimeModifire) {
					attackTime = true;
				}
				else if (modifires[i] is IncreaseBonusHitSectionsModifire) {
					bonus = true;
				}
				else if (modifires[i] is HarmonizerModifire) {
					harmonizer = true;
				}
			}

			// This uses |= instead of || so that every icon's SetVisibility runs. SetVisibility
			// returns true only when it starts a show or a hide, so the alert sounds once if any
			// icon changed.
			bool sound = DamageUp.SetVisibility(damageUp);
			sound |= DamageDown.SetVisibility(damageDown);
			sound |= ClockSpeedAlert.SetVisibility(clockSpeed);
			sound |= ClockDirectionAlert.SetVisibility(clockDirection);
			sound |= ClockSectionsAlert.SetVisibility(clockSections);
			sound |= ClockRandomAlert.SetVisibility(clockRandom);
			sound |= CriticalDamageChanceUp.SetVisibility(criticalDamage);
			sound |= DefenseUp.SetVisibility(defenseUp);
			sound |= DefenseDown.SetVisibility(defenseDown);
			sound |= PoisonAlert.SetVisibility(poison);
			sound |= AttackTimeUp.SetVisibility(attackTime);
			sound |= BonusUp.SetVisibility(bonus);
			sound |= Harmonizer.SetVisibility(harmonizer);
			
			if (sound) {
				SoundManager.Instance.PlaySFX(BattleFxManager.Instance.CLIP_STATUS_ALERT);
			}
		}

		public void Start()
		{
			_listnerOnPowerupsChangedId = SMS.AddListner(OnPowerupsChanged, MessageType.ModifiresListChanged, false);
			_listnerNotifyOnModifireId = SMS.AddListner(NotifyOnModifire, MessageType.NotifyOnModifire, false);

		}

		public void OnDestroy()
		{
			SMS.RemoveListner(_listnerOnPowerupsChangedId);
			SMS.RemoveListner(_listnerNotifyOnModifireId);
		}

		public override void Show(Action callback = null)
		{
			_breakeHiding = true;
			base.Show(callback);
		}

		public override void Hide(Action callback = null)
		{
			_breakeHiding = false;

			// While any icon is animating, the hide is handed to DelayedHide, which polls once per
			// frame.
			if (IsBusy()) {
				StartCoroutine(DelayedHide(callback));
				return;
			}
			base.Hide(callback);
		}

		private bool IsBusy()
		{
			return 
				DamageUp.Busy ||
				DamageDown.Busy ||
				ClockSpeedAlert.Busy ||
				ClockDirectionAlert.Busy ||
				ClockSectionsAlert.Busy ||
				ClockRandomAlert.Busy ||
				CriticalDamageChanceUp.Busy ||
				DefenseUp.Busy ||
				DefenseDown.Busy ||
				PoisonAlert.Busy ||
				AttackTimeUp.Busy ||
				BonusUp.Busy ||
				Harmonizer.Busy;
		}

		private IEnumerator DelayedHide(Action callback = null)
		{
			while (IsBusy()) {
				yield return null;
			}

			// Show was called during the wait, so the panel stays visible, but the callback is
			// still invoked.
			if (_breakeHiding) {
				if (callback != null) {
					callback();
				}
				yield break;
			}

			base.Hide(callback);
		}

		private void NotifyOnModifire(Message m)
		{
			// Every NotifyOnModifire message is expected to be an ItemTypeMessage; any other
			// Message makes item null, and item.value throws.
			var item = m as ItemTypeMessage;
			StartCoroutine(DelayedNotification(item.value));
		}

		private IEnumerator DelayedNotification(ItemType type)
		{
			// Waits 0.4 s before reacting, and only enable_poisoning triggers anything.
			// PoisonAlert.Notify defers itself to Update if the icon is not active yet.
			yield return new WaitForSeconds(0.4f);
			if (type == ItemType.enable_poisoning){
				PoisonAlert.Notify();
				BattleFxManager.Instance.ShakeCamera(0.5f);
			}
		}
	}
}
