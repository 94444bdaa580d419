using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Encounter
{
	/// <summary>
	/// A target cut by a swipe across it: a drag of the first pointer, at least MinCutLength of the
	/// screen width long in any direction, calls OnCut. Starts disabled, like the other targets.
	/// </summary>
	[RequireComponent(typeof(Collider2D))]
	public class CutTarget : MonoBehaviour, IDragHandler, IEndDragHandler, IEventSystemHandler
	{
		private const int MAX_POINTERS_COUNT = 1;

		public float MinCutLength = 0.15f;

		public System.Action OnCut = delegate
		{
		};

		private bool _enabled;

		public void Enable()
		{
			_enabled = true;
		}

		public void Disable()
		{
			_enabled = false;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if(_enabled && eventData.pointerId < MAX_POINTERS_COUNT && (eventData.position - eventData.pressPosition).magnitude > MinCutLength * Screen.width)
			{
				OnCut();
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
		}
	}
}
