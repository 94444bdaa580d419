using System.Collections.Generic;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	/// <summary>
	/// Turns the hit targets on and off for the defense phases. With the "autoattack" setting on,
	/// the targets ignore the player's taps and this manager taps them itself, one tap every
	/// HitInterval seconds, going round the enabled targets in turn.
	/// </summary>
	public class AutoAttackManager : SingleSceneSingleton<AutoAttackManager>
	{
		public float HitInterval = 0.15f;

		/// <summary>
		/// How far from the target's centre, in screen units, an automatic tap may land.
		/// </summary>
		public float HitSpread = 30f;

		private List<HitTarget> _targets = new List<HitTarget>(4);
		private float _timer;
		private int _nextTarget;

		public void EnableTarget(HitTarget target)
		{
			// The setting is read on every enable, so a change in the settings counts from the
			// next defense on.
			bool autoAttack = GameManager.Instance.Variables.GetBool("autoattack", false);
			target.Enable(autoAttack);
			if(autoAttack && !_targets.Contains(target))
			{
				_targets.Add(target);
			}
		}

		public void DisableTarget(HitTarget target)
		{
			target.Disable(_targets.Remove(target));
		}

		public void Update()
		{
			if(_targets.Count == 0)
			{
				_timer = 0f;
				return;
			}
			_timer += Time.deltaTime;
			if(_timer < HitInterval)
			{
				return;
			}
			_timer -= HitInterval;
			_nextTarget = (_nextTarget + 1) % _targets.Count;
			HitTarget target = _targets[_nextTarget];
			// Like a player's tap, an automatic one reaches only a target that is on screen.
			if(target.gameObject.activeInHierarchy && target.OnHit != null)
			{
				Vector2 position = Camera.main.WorldToScreenPoint(target.transform.position);
				target.OnHit(position + UnityEngine.Random.insideUnitCircle * HitSpread);
			}
		}
	}
}
