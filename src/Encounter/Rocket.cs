/*
 * Moves a rocket from start to end at a difficulty-based speed while its collider is enabled, with
 * shaking that grows as it travels. Upward drags push it back. When progress reaches 1 it disables
 * itself and raises OnReachDestiny. Restart only resets progress, so Enable must also be called
 * before it moves again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Encounter
{
	public class Rocket : MonoBehaviour, IDragHandler, IEventSystemHandler
	{
		private const int MAX_POINTERS_COUNT = 1;

		public GameObject RocketObject;

		public ShakeIt RocketShaker;

		public float RocketShakeStartIntensity = 0.02f;

		public float RocketShakeEndIntensity = 0.2f;

		public float RocketSpeed;

		public float SwipeModifire;

		public Vector3 RocketStartPosition;

		public Vector3 RocketEndPosition;

		public System.Action OnReachDestiny = delegate
		{
		};

		private float _rocketProgress;

		private Collider2D _collider2d;

		public void Awake()
		{
			// Speed and swipe strength depend on the battle difficulty, which is known only after
			// the BattleManager has initialised.
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}

		private void GetConfiguration()
		{
			RocketSpeed = Singleton<GameManager>.Instance.GetRocket_RocketSpeed(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			SwipeModifire = Singleton<GameManager>.Instance.GetRocket_SwipeModifire(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			_collider2d = GetComponent<Collider2D>();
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

		public void OnDrag(PointerEventData eventData)
		{
			if(eventData.delta.y > 0f)
			{
				// Only upward drags count. A 108-pixel drag on a 1080-pixel screen with
				// SwipeModifire 2 takes 0.2 off the progress. Progress can go below 0, and the
				// clamped Lerps then hold the rocket at its start until it climbs back.
				_rocketProgress -= eventData.delta.y / Screen.height * SwipeModifire;
			}
		}

		public void Update()
		{
			// Moves only while the collider is on and progress is below 1, so a finished rocket
			// stays put until Restart and Enable.
			if(_collider2d.enabled && !(_rocketProgress >= 1f))
			{
				_rocketProgress += Time.deltaTime * RocketSpeed;
				RocketShaker.Intensity = Mathf.Lerp(RocketShakeStartIntensity, RocketShakeEndIntensity, _rocketProgress);
				RocketObject.transform.localPosition = Vector3.Lerp(RocketStartPosition, RocketEndPosition, _rocketProgress);
				if(_rocketProgress >= 1f)
				{
					Disable();
					OnReachDestiny();
				}
			}
		}

		public void Restart()
		{
			_rocketProgress = 0f;
		}
	}
}
