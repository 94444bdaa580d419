/*
 * A pooled bullet that flies toward the player. If it is not tapped before it arrives, it reports
 * a hit. GetConfiguration, run after the BattleManager is initialised, reads the speed, caches the
 * bullet child's animator and transform, records its starting local pose and routes the
 * ProxyHitTarget's taps to OnPointerDown. While alive, Update lerps the bullet toward
 * DestinationPosition. Once tapped, it spins and falls until it drops below y = -20. Cleanup
 * restores the alive state, pose, flame, smoke and animator for reuse.
 */
using UnityEngine;
using System;
using RallaLia.DiceBreaker.Encounter;

namespace RallaLia.DiceBreaker.Encounter {
	public class FlyingBullet : MonoBehaviour, PoolObjectInstance<FlyingBullet> {
		public float BaseSpeed;
		private float _speed;

		public GameObject Bullet;
		public GameObject BulletFire;
		public ParticleSystem Smoke;
		public ProxyHitTarget BulletHitTarget;

		private Animator _bulletAnimator;
		private Transform _bulletTransform;

		private float _currentPosition;
		public Vector3 _startPosition;
		public Vector3 DestinationPosition;
		private Quaternion _startRotation;

		[NonSerialized]
		public Action<Vector2> OnHit;
		private Vector2 _hitPosition;

		private bool _alive = true;


		public ObjectPool<FlyingBullet> Pool { get; set; }

		public void Awake() {
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}

		private void GetConfiguration() {
			BaseSpeed = Singleton<GameManager>.Instance.GetFlyingBullet_Speed(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			// The screen centre in pixels. Screen.width / 2 is integer division, so a width of
			// 1081 gives 540.
			_hitPosition = new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2));

			_bulletAnimator = Bullet.GetComponent<Animator>();
			_bulletTransform = Bullet.GetComponent<Transform>();

			_startPosition = _bulletTransform.localPosition;
			_startRotation = _bulletTransform.localRotation;

			BulletHitTarget.OnHit = OnPointerDown;
		}

		public void OnPointerDown(Vector2 position) {
			// Only the first tap has an effect. After that, _alive is false, so further taps are
			// ignored and Update switches to the falling branch.
			if (_alive) {
				SingleSceneSingleton<BattleFxManager>.Instance.OnNormalHit(position);
				Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_HIT);
				BulletFire.SetActive(false);
				Smoke.EnableEmission(true);
				_alive = false;
			}
		}

		public void Update() {
			if (_alive) {
				// Progress runs from 0 to 1 in 1/BaseSpeed seconds; a BaseSpeed of 0.5 gives about
				// 2 seconds.
				_currentPosition += Time.deltaTime * BaseSpeed;
				_bulletTransform.localPosition = Vector3.Lerp(_startPosition, DestinationPosition, _currentPosition);

				if (_currentPosition > 0.99f) {
					// The hit point is jittered within a circle of radius 5% of half the screen
					// height. At 1920×1080, this is within 27 px of (960, 540).
					OnHit(_hitPosition + UnityEngine.Random.insideUnitCircle * 0.05f * _hitPosition.y);
					Pool.ReturnInstance(this);
				}
			} else {
				// A shot-down bullet spins at 500 degrees per second and drops 14 units per second
				// until it falls below y = -20.
				_bulletTransform.Rotate(0f, 0f, Time.deltaTime * 500);
				Vector3 pos = _bulletTransform.position;
				pos.y -= Time.deltaTime * 14;
				_bulletTransform.position = pos;
				if (pos.y < -20f) {
					Pool.ReturnInstance(this);
				}
			}
		}

		public void Cleanup() {
			_alive = true;
			_speed = BaseSpeed * UnityEngine.Random.Range(0.9f, 1.1f);
			_currentPosition = 0;
			transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

			// This uses the local pose captured in GetConfiguration, so it relies on that
			// configuration having run first.
			_bulletTransform.localPosition = _startPosition;
			_bulletTransform.localRotation = _startRotation;

			BulletFire.SetActive(true);
			Smoke.EnableEmission(false);

			_bulletAnimator.Rebind();
		}
	}
}
