/*
 * Forwards a press on this collider to OnHit as a screen position, for the first touch or any
 * mouse button only.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Encounter
{
	[RequireComponent(typeof(Collider2D))]
	public class ProxyHitTarget : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
	{
		private const int MAX_POINTERS_COUNT = 1;

		public System.Action<Vector2> OnHit = delegate
		{
		};

		public void OnPointerDown(PointerEventData eventData)
		{
			// Touch ids start at 0 and mouse ids are negative, so only the first finger and the
			// mouse pass this check.
			if(eventData.pointerId < MAX_POINTERS_COUNT)
			{
				OnHit(eventData.position);
			}
		}
	}
}
