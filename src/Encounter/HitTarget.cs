/*
 * A tap target that passes a pointer-down position to OnHit only while it is enabled and not
 * driven by auto-attack. Awake grabs the required Collider2D and starts the target disabled.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Encounter {
	[RequireComponent(typeof(Collider2D))]
	public class HitTarget : MonoBehaviour, IPointerDownHandler {
		public Action<Vector2> OnHit;

		private Collider2D _collider2d;
		private const int MAX_POINTERS_COUNT = 1;
		private bool _autoAttack;
		private bool _enabled = true;
		public bool IsEnabled { get { return _enabled; } }

		#region IPointerDownHandler implementation

		public void Awake() {
			_collider2d = GetComponent<Collider2D>();
			Disable(false);
		}

		public void Enable(bool autoAttackDriven) {
			_enabled = true;
			_autoAttack = autoAttackDriven;
			// The collider is switched together with the flag, so physics raycasts reach the
			// target only while it is enabled.
			_collider2d.enabled = true;
		}

		public void Disable(bool autoAttackDriven) {
			_enabled = false;
			_autoAttack = false;
			_collider2d.enabled = false;
		}

		public void OnPointerDown(PointerEventData eventData) {
			// Manual taps are ignored while auto-attack drives the target. Only pointer ids below
			// 1 are accepted.
			if (_enabled && !_autoAttack && eventData.pointerId < MAX_POINTERS_COUNT && OnHit != null) {
				OnHit(eventData.position);
			}
		}

		#endregion
	}

}
