/*
 * Detects fast horizontal swipes from the first pointer and reports their signed speed through
 * OnSwipe. The thresholds come from difficulty settings converted to pixels, and the target starts
 * disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Encounter
{
	[RequireComponent(typeof(Collider2D))]
	public class SwipeTarget : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler
	{
		private const int MAX_POINTERS_COUNT = 1;

		public float MinSwipeDistance = 1.2f;

		public float MinVelocity = 5f;

		public System.Action<float> OnSwipe = delegate
		{
		};

		/// <summary>
		/// This flag gates the drag handlers instead of the collider, so drags still arrive but are
		/// ignored while disabled.
		/// </summary>
		private bool _enabled = true;

		private float _startTime;

		private float _pixelsMinSwipeDistance;

		private float _pixelsMinVelocity;

		public void Awake()
		{
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}

		private void GetConfiguration()
		{
			MinSwipeDistance = Singleton<GameManager>.Instance.GetSwipeTarget_MinSwipeDistance(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			MinVelocity = Singleton<GameManager>.Instance.GetSwipeTarget_MinVelocity(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			if(QualityManager.DPI > 0f)
			{
				// With a known DPI, the distance is converted from inches and capped at a quarter
				// of the screen width. Without DPI, a quarter of the width and 150 pixels per unit
				// are used instead.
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
			_enabled = true;
		}

		public void Disable()
		{
			_enabled = false;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if(_enabled && eventData.pointerId < MAX_POINTERS_COUNT)
			{
				_startTime = Time.time;
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if(!_enabled || eventData.pointerId >= MAX_POINTERS_COUNT)
			{
				return;
			}
			float elapsed = Time.time - _startTime;
			// Only horizontal movement counts, and its sign gives the direction. A leftward
			// 300-pixel swipe in 0.1 s yields a velocity of -3000.
			float swipeDistance = eventData.position.x - eventData.pressPosition.x;
			float velocity = swipeDistance / elapsed;
			// Both checks use absolute values, so swipes either way pass once they are fast and
			// long enough, and the signed velocity goes to the listener.
			if(Mathf.Abs(velocity) > _pixelsMinVelocity && Mathf.Abs(swipeDistance) > _pixelsMinSwipeDistance)
			{
				OnSwipe(velocity);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
		}
	}
}
