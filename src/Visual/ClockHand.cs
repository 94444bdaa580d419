using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
	/// <summary>
	/// The judgment clock's hand. Position is its angle in degrees, clockwise from the top; the
	/// hand turns as soon as it is set.
	/// </summary>
	public class ClockHand : VisualElement
	{
		/// <summary>
		/// The tip of the hand, where a hit's lighting strikes.
		/// </summary>
		public Transform LightingHitTarget;

		private float _position;

		public override bool StartAsDeactivated
		{
			get
			{
				return true;
			}
		}

		public float Position
		{
			get
			{
				return _position;
			}
			set
			{
				_position = value;
				transform.localRotation = Quaternion.Euler(0f, 0f, -value);
			}
		}
	}
}
