/*
 * A pooled skull that flies toward the player and is destroyed by direct taps. Awake caches the
 * child mesh renderers, the animator and the screen centre. While the skull is alive, Update lerps
 * it from StartPosition to DestinationPosition and reports a hit at the screen centre when it
 * arrives. Taps swap its sprite, and once the hit count reaches HitsToDeath they play the death
 * animation, set the shader effect and start the spin-and-fall exit. Cleanup resets the sprites,
 * shader, counters and animator for reuse.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using RallaLia.DiceBreaker.Encounter;

namespace RallaLia.DiceBreaker.Encounter {
	public class FlyingSkull : MonoBehaviour, IPointerDownHandler, PoolObjectInstance<FlyingSkull> {
		public float BaseSpeed;
		public int HitsToDeath = 1;
		static int DEATH_HASH = Animator.StringToHash("DEATH");

		public GameObject FirstSprite;
		public GameObject SecondSprite;
		private Animator _animator;

		private float _speed;
		private int _hitsCounter;
		private bool _alive = true;

		private float _currentPosition;
		public Vector3 StartPosition;
		public Vector3 DestinationPosition;
		private MeshRenderer[] _childRenderers;
		[NonSerialized]
		public Action<Vector2> OnHit;
		private Vector2 _hitPosition;

		MaterialPropertyBlock _materialProperties = new MaterialPropertyBlock();
		int _EffectAmount_PropertyID = Shader.PropertyToID("_EffectAmount");


		public ObjectPool<FlyingSkull> Pool { get; set; }

		public void Awake() {
			_childRenderers = GetComponentsInChildren<MeshRenderer>();
			_hitPosition = new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2));
			_animator = GetComponent<Animator>();
		}

		/// <summary>
		/// Unlike HitTarget, this handler does not filter by pointer id, so any pointer counts as a
		/// hit.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData) {
			if (_alive) {
				FirstSprite.SetActive(false);
				SecondSprite.SetActive(true);
				Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_HIT);
				SingleSceneSingleton<BattleFxManager>.Instance.OnNormalHit(eventData.position);

				// The counter is incremented before the comparison. With HitsToDeath = 3, the
				// third tap kills the skull, while the first two only swap the sprite and play hit
				// feedback.
				if (++_hitsCounter == HitsToDeath) {
					AnimatorHelper.PlayFromBegining(_animator, DEATH_HASH);
					SetShaderEffectAmount(1f);
					_alive = false;
				}
			}
		}

		public void Update() {
			if (_alive) {
				_currentPosition += Time.deltaTime * BaseSpeed;
				transform.position = Vector3.Lerp(StartPosition, DestinationPosition, _currentPosition);

				if (_currentPosition > 0.99f) {
					// This uses the same jittered screen-centre hit as FlyingBullet: within 5% of
					// half the screen height around the centre.
					OnHit(_hitPosition + UnityEngine.Random.insideUnitCircle * 0.05f * _hitPosition.y);
					Pool.ReturnInstance(this);
				}
			} else {
				// A dead skull spins at 100 degrees per second and falls 5 units per second until
				// it is below y = -10.
				transform.Rotate(0f, 0f, Time.deltaTime * 100);
				Vector3 pos = transform.position;
				pos.y -= Time.deltaTime * 5;
				transform.position = pos;
				if (pos.y < -10f) {
					Pool.ReturnInstance(this);
				}
			}
		}

		/// <summary>
		/// A single MaterialPropertyBlock is shared by every child renderer, so _EffectAmount is
		/// set per renderer without creating material instances.
		/// </summary>
		private void SetShaderEffectAmount(float value) {
			_materialProperties.SetFloat(_EffectAmount_PropertyID, value);
			for (int i = 0; i < _childRenderers.Length; i++) {
				_childRenderers[i].SetPropertyBlock(_materialProperties);
			}
		}

		public void Cleanup() {
			FirstSprite.SetActive(true);
			SecondSprite.SetActive(false);
			SetShaderEffectAmount(0f);
			_speed = BaseSpeed * UnityEngine.Random.Range(0.9f, 1.1f);
			_alive = true;
			_hitsCounter = 0;
			_currentPosition = 0;
			transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			GetComponent<Animator>().Rebind();
		}
	}
}
