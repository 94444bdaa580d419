// Stand-in for the Unity engine: the event system's part, delivering pointer events and key presses that the host sends.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>Presses pointer `pointerId` on target at a screen position: OnPointerDown goes to the target or its nearest ancestor that handles it.</summary>
        public static void PointerDown(GameObject target, Vector2 position, int pointerId = 0)
        {
            PointerEventData data = PointerEventData.For(pointerId);
            data.position = position;
            data.pressPosition = position;
            data.delta = Vector2.zero;
            data.eligibleForClick = true;
            data.pointerDrag = null;
            data.pointerCurrentRaycast = Raycast(target, position);
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            GameObject hit = data.pointerCurrentRaycast.gameObject;
            GameObject press = Execute<IPointerDownHandler>(hit, h => h.OnPointerDown(data));
            data.pointerPress = press ?? HandlerOf<IPointerClickHandler>(hit);
        }

        /// <summary>
        /// Releases the pointer over target: OnPointerUp goes to the object that got the press, then
        /// OnPointerClick when the release is over the pressed object's click handler and no drag happened.
        /// </summary>
        public static void PointerUp(GameObject target, Vector2 position, int pointerId = 0)
        {
            PointerEventData data = PointerEventData.For(pointerId);
            data.delta = position - data.position;
            data.position = position;
            data.pointerCurrentRaycast = Raycast(target, position);
            GameObject press = data.pointerPress;
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            GameObject click = HandlerOf<IPointerClickHandler>(data.pointerCurrentRaycast.gameObject);
            if (click != null && click == press && data.eligibleForClick)
            {
                Execute<IPointerClickHandler>(click, h => h.OnPointerClick(data));
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
        }

        /// <summary>A tap: PointerDown then PointerUp at the same place.</summary>
        public static void Click(GameObject target, Vector2 position, int pointerId = 0)
        {
            PointerDown(target, position, pointerId);
            PointerUp(target, position, pointerId);
        }

        public static void Click(GameObject target)
        {
            Click(target, new Vector2(Screen.width / 2f, Screen.height / 2f));
        }

        /// <summary>
        /// Presses on target at `from`, begins a drag, moves to `to` in `steps` OnDrag calls (stepping
        /// frames so that `duration` seconds pass, when it is above 0), then releases over dropTarget:
        /// OnPointerUp, OnDrop on dropTarget, OnEndDrag.
        /// </summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, GameObject dropTarget = null, int pointerId = 0, int steps = 4, float duration = 0f)
        {
            PointerDown(target, from, pointerId);
            PointerEventData data = PointerEventData.For(pointerId);
            GameObject drag = HandlerOf<IDragHandler>(data.pointerCurrentRaycast.gameObject);
            data.pointerDrag = drag;
            data.eligibleForClick = false;
            Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
            steps = Math.Max(1, steps);
            for (int i = 1; i <= steps; i++)
            {
                if (duration > 0f)
                {
                    Step(duration / steps);
                }
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                data.delta = p - data.position;
                data.position = p;
                data.pointerCurrentRaycast = Raycast(i == steps ? dropTarget : target, p);
                Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
            data.delta = Vector2.zero;
            data.pointerCurrentRaycast = Raycast(dropTarget, to);
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            Execute<IDropHandler>(data.pointerCurrentRaycast.gameObject, h => h.OnDrop(data));
            Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            data.pointerPress = null;
            data.pointerDrag = null;
        }

        /// <summary>The hit on target, or none when the target cannot be hit (inactive, collider disabled, raycasts blocked off).</summary>
        static RaycastResult Raycast(GameObject target, Vector2 position)
        {
            RaycastResult result = new RaycastResult
            {
                worldPosition = Camera.main.ScreenToWorldPoint(position),
            };
            if (target != null && CanBeHit(target))
            {
                result.gameObject = target;
            }
            return result;
        }

        static bool CanBeHit(GameObject target)
        {
            if (!target.activeInHierarchy || !target.IsLive)
            {
                return false;
            }
            Collider2D[] colliders = target.GetComponents<Collider2D>();
            if (colliders.Length > 0 && Array.TrueForAll(colliders, c => !c.enabled))
            {
                return false;
            }
            for (Transform t = target.transformRef; t != null; t = t.parentRef)
            {
                foreach (CanvasGroup g in t.gameObjectRef.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>The object itself or its nearest ancestor with an active, enabled handler of T.</summary>
        static GameObject HandlerOf<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform t = target == null ? null : target.transformRef; t != null; t = t.parentRef)
            {
                if (Handlers<T>(t.gameObjectRef).Count > 0)
                {
                    return t.gameObjectRef;
                }
            }
            return null;
        }

        static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> found = new List<T>();
            if (go.activeInHierarchy && !go.destroyed)
            {
                foreach (Component c in go.components.ToArray())
                {
                    T handler = c as T;
                    Behaviour b = c as Behaviour;
                    if (handler != null && !c.destroyed && (b == null || b.isActiveAndEnabled))
                    {
                        found.Add(handler);
                    }
                }
            }
            return found;
        }

        /// <summary>Calls every handler of T on the handling object (see HandlerOf); returns that object, or null.</summary>
        static GameObject Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handler = HandlerOf<T>(target);
            if (handler != null)
            {
                foreach (T h in Handlers<T>(handler))
                {
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Report(e);
                    }
                }
            }
            return handler;
        }
    }
}
