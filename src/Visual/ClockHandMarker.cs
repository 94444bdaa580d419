using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
	/// <summary>
	/// Marks where the hand was judged at a tap; it goes back to its pool after LifeTime seconds.
	/// </summary>
	public class ClockHandMarker : MonoBehaviour, PoolObjectInstance<ClockHandMarker>
	{
		public float LifeTime = 1f;

		private float _time;

		public ObjectPool<ClockHandMarker> Pool { get; set; }

		public void Update()
		{
			_time += Time.deltaTime;
			if (_time >= LifeTime)
			{
				Pool.ReturnInstance(this);
			}
		}

		public void Cleanup()
		{
			_time = 0f;
		}
	}
}
