// Stand-in for the Unity engine: the trigger contacts of the 2D colliders, the only physics there is.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>The pairs of colliders whose boxes overlapped in the frame before.</summary>
        static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>
        /// After the Update calls: each pair of live, enabled colliders on active objects, one of them a
        /// trigger, whose boxes overlap now and did not in the frame before, calls OnTriggerEnter2D on
        /// both objects' scripts, each with the other's collider. A box is the BoxCollider2D's size (or
        /// a unit) around its object's position.
        /// </summary>
        static void RunTriggerContacts()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Component c in components)
            {
                Collider2D collider = c as Collider2D;
                if (collider != null && !collider.destroyed && collider.isActiveAndEnabled && collider.gameObjectRef.IsLive)
                {
                    live.Add(collider);
                }
            }
            HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            List<KeyValuePair<Collider2D, Collider2D>> entered = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(live[i], live[j]);
                    if ((live[i].isTrigger || live[j].isTrigger) && Overlap(live[i], live[j]) && now.Add(pair) && !touching.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                }
            }
            touching = now;
            foreach (KeyValuePair<Collider2D, Collider2D> pair in entered)
            {
                if (pair.Key.isActiveAndEnabled && pair.Value.isActiveAndEnabled)
                {
                    SendTriggerEnter(pair.Key.gameObjectRef, pair.Value);
                    SendTriggerEnter(pair.Value.gameObjectRef, pair.Key);
                }
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 distance = (Vector2)a.transform.position - (Vector2)b.transform.position, size = Size(a) + Size(b);
            return Mathf.Abs(distance.x) * 2f < size.x && Mathf.Abs(distance.y) * 2f < size.y;
        }

        static Vector2 Size(Collider2D c)
        {
            BoxCollider2D box = c as BoxCollider2D;
            return box != null ? box.size : new Vector2(1f, 1f);
        }

        static void SendTriggerEnter(GameObject go, Collider2D other)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                {
                    Call(c, FindMethod(c.GetType(), "OnTriggerEnter2D", typeof(Collider2D)), other);
                }
            }
        }
    }
}
