// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer event data and the handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
    }

    /// <summary>
    /// In Unity, PointerEventData is built by passing an EventSystem to its constructor and its
    /// members are properties; this stub has only the implicit parameterless constructor, and its
    /// members are plain fields.
    /// </summary>
    public class PointerEventData
    {
        static readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();

        public int pointerId;
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public bool eligibleForClick;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;

        /// <summary>The data of one pointer, kept from its press to its release, as the event system does.</summary>
        internal static PointerEventData For(int pointerId)
        {
            PointerEventData data;
            if (!pointers.TryGetValue(pointerId, out data))
            {
                data = new PointerEventData { pointerId = pointerId };
                pointers[pointerId] = data;
            }
            return data;
        }

        internal static void Reset()
        {
            pointers.Clear();
        }
    }

    /// <summary>Base of the UI components (UnityEngine.UI).</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
