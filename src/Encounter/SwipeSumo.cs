/*
 * Controls one pooled sumo that drops into place and can be flicked away. StartFalling moves it
 * over about one second from a randomised start to its destination, makes it swipeable near the
 * end and raises OnFallDown. A fast upward swipe longer than the minimum distance disables it,
 * raises OnSwipeOut and sends it flying along the swipe direction until it has moved as far in x
 * as StartPosition is from where it stood. It then returns itself to its Pool. The thresholds are
 * converted from physical units to pixels once the difficulty is known.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Encounter
{
	public class SwipeSumo : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler, PoolObjectInstance<SwipeSumo>
	{
		private static int MAX_POINTERS_COUNT = 1;

		private static int HIT_HASH = Animator.StringToHash("HIT");

		public float FlyAwaySpeed = 50f;

		public float MinSwipeDistance = 0.2f;

		public float MinVelocity = 2f;

		public System.Action OnSwipeOut = delegate
		{
		};

		public System.Action OnFallDown = delegate
		{
		};

		public AudioClip CLIP_SUMO_FALL;

		public Vector3 DestinatioPosition;

		public Vector3 StartPosition;

		private Collider2D _collider2d;

		private Animator _animator;

		private float _startTime;

		private float _pixelsMinSwipeDistance;

		private float _pixelsMinVelocity;

		public void Awake()
		{
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}

		private void GetConfiguration()
		{
			FlyAwaySpeed = Singleton<GameManager>.Instance.GetSwipeSumo_FlyAwaySpeed(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			MinSwipeDistance = Singleton<GameManager>.Instance.GetSwipeSumo_MinSwipeDistance(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			MinVelocity = Singleton<GameManager>.Instance.GetSwipeSumo_MinVelocity(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			_animator = GetComponent<Animator>();
			_collider2d = GetComponent<Collider2D>();
			// With a known DPI, the limits are converted from inches to pixels. The distance is
			// capped at a quarter of the screen width, so at 320 DPI a 0.2 minimum becomes 64 px.
			// Without DPI, a quarter of the screen width and 150 pixels per unit are used instead.
			if(QualityManager.DPI > 0f)
			{
				_pixelsMinSwipeDistance = Mathf.Min(MinSwipeDistance * QualityManager.DPI, Screen.width / 4);
				_pixelsMinVelocity = MinVelocity * QualityManager.DPI;
			}
			else
			{
				_pixelsMinSwipeDistance = Screen.width / 4;
				_pixelsMinVelocity = MinVelocity * 150f;
			}
			Disable();
		}

		public void Enable()
		{
			_collider2d.enabled = true;
		}

		public void Disable()
		{
			_collider2d.enabled = false;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if(eventData.pointerId < MAX_POINTERS_COUNT)
			{
				// Start time is taken only for the first pointer, the same one OnEndDrag accepts.
				_startTime = Time.time;
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if(eventData.pointerId >= MAX_POINTERS_COUNT)
			{
				return;
			}
			float elapsed = Time.time - _startTime;
			Vector2 swipe = eventData.position - eventData.pressPosition;
			// Uses the straight-line distance from press to release over the drag time. A
			// 400-pixel swipe in 0.2 s gives 2000 px/s.
			float velocity = swipe.magnitude / elapsed;
			// The swipe must end higher than it began and beat both pixel thresholds.
			if(swipe.y > 0f && Mathf.Abs(velocity) > _pixelsMinVelocity && swipe.magnitude > _pixelsMinSwipeDistance)
			{
				// The flight direction runs from the world point first pressed to the world point
				// under the release.
				Vector3 direction = (Camera.main.ScreenToWorldPoint(eventData.position) - eventData.pointerPressRaycast.worldPosition).normalized;
				StartCoroutine(FlyAway(direction));
			}
		}

		public void StartFalling()
		{
			Vector3 start = StartPosition;
			// Integer Random.Range excludes its maximum, so z drops by 0 to 9 and y starts between
			// 6 and 11.
			start.z -= Random.Range(0, 10);
			start.y = Random.Range(6, 12);
			Vector3 destination = DestinatioPosition;
			destination.z = start.z;
			destination.y = start.y;
			StartCoroutine(FallDown(start, destination));
		}

		private IEnumerator FallDown(Vector3 start, Vector3 destination)
		{
			float lerp = 0f;
			_animator.SetBool(HIT_HASH, false);
			while(lerp < 1f)
			{
				// lerp grows by frame time, so the fall takes about one second whatever the frame
				// rate.
				lerp += Time.deltaTime;
				base.transform.localPosition = Vector3.Lerp(start, destination, lerp);
				if(lerp > 0.9f)
				{
					// Becomes swipeable for the last tenth of the fall, before landing.
					Enable();
				}
				yield return null;
			}
			Enable();
			OnFallDown();
			Singleton<SoundManager>.Instance.PlaySFX(CLIP_SUMO_FALL);
		}

		private IEnumerator FlyAway(Vector3 direction)
		{
			Disable();
			OnSwipeOut();
			direction.z = 0f;
			// Setting z to 0 keeps the flight in the x-y plane. Disabling first stops a second
			// swipe from starting another flight.
			_animator.SetBool(HIT_HASH, true);
			// Keeps moving until x is as far from where it stood as StartPosition.x is, to the
			// right or to the left.
			float from = base.transform.localPosition.x;
			while(Mathf.Abs(base.transform.localPosition.x - from) < Mathf.Abs(StartPosition.x - from))
			{
				base.transform.position += direction * Time.deltaTime * FlyAwaySpeed;
				yield return null;
			}
			// The pooled instance is handed back only once it has moved off, so its Pool must be
			// set before it can be swiped.
			Pool.ReturnInstance(this);
		}

		public void OnDrag(PointerEventData eventData)
		{
		}

		public ObjectPool<SwipeSumo> Pool
		{
			get;
			set;
		}

		/// <summary>
		/// Puts the sumo back at StartPosition, non-swipeable and out of its hit animation, ready
		/// for the next StartFalling.
		/// </summary>
		public void Cleanup()
		{
			base.transform.localPosition = StartPosition;
			Disable();
			_animator.SetBool(HIT_HASH, false);
		}
	}
}
