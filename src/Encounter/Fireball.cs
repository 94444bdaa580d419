/*
 * A pooled projectile that moves straight up if it belongs to the player and straight down
 * otherwise. It reports to its FireballsAttack when it reaches a collider tagged "FireballKiller".
 * It returns to the pool either on that hit or when it meets a fireball from the other side.
 */
using System;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter {
	public class Fireball : MonoBehaviour, PoolObjectInstance<Fireball> {
		[NonSerialized]
		public FireballsAttack ParentAttack;

		public bool IsPlayerFireball;
		public float FireballSpeed = 10f;

		public AudioClip CLIP_HIT;

		public ObjectPool<Fireball> Pool { get; set; }
		public void Cleanup() {
		}

		public void Update() {
			if (IsPlayerFireball) {
				transform.Translate(0f, FireballSpeed * Time.deltaTime, 0f);
			} else {
				transform.Translate(0f, -FireballSpeed * Time.deltaTime, 0f);
			}
		}

		public void OnTriggerEnter2D(Collider2D collision) {
			// The hit sound plays for every trigger contact, before any of the tag checks.
			Singleton<SoundManager>.Instance.PlaySFX(CLIP_HIT);
			if (collision.gameObject.CompareTag("FireballKiller")) {
				HitTarget();
			}
			if (!IsPlayerFireball && collision.CompareTag("PlayerFireball")) {
				ReturnToPool();
			}
			if (IsPlayerFireball && collision.CompareTag("OpponentFireball")) {
				ReturnToPool();
			}
		}

		private void HitTarget() {
			if (IsPlayerFireball) {
				ParentAttack.OnFireballHitOpponent();
			} else {
				ParentAttack.OnFireballHitPlayer();
			}
			ReturnToPool();
		}

		private void ReturnToPool() {
			// The null check allows a return even when no BattleFxManager is present in the scene.
			if (SingleSceneSingleton<BattleFxManager>.Instance != null) {
				SingleSceneSingleton<BattleFxManager>.Instance.OnNormalHit(transform.position);
			}
			Pool.ReturnInstance(this);
		}
	}
}
