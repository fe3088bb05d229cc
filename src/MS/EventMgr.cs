/*
 * Lets code publish and subscribe by EventTypes key. The handlers of a key are combined into one
 * multicast Action<object> kept in a dictionary, and ExecuteEvent packs whatever arguments it gets
 * into a single object before invoking them in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace MS
{
    public enum EventTypes
    {
        ActiveSelectCarConfirmBtn,
        BtnInputSearchGeocode,
        MapboxJumpTrigger,
        UpdateAddImgUIPos,
        UpdateObjectInfo,
        WebClickAutoTransferAddress,
    }

    /// <summary>
    /// Named events: handlers take one argument; several arguments arrive as an object[].
    /// </summary>
    public class EventMgr
    {
        private readonly Dictionary<EventTypes, Action<object>> events = new Dictionary<EventTypes, Action<object>>();

        public static EventMgr Ins => Singleton<EventMgr>.Ins;

        public void AddEvent(EventTypes type, Action<object> handler)
        {
            events.TryGetValue(type, out Action<object> current);
            // A missing key leaves current null, and null + handler is just handler, so the first
            // subscription needs no special case. Adding the same handler twice makes it run twice
            // per event.
            events[type] = current + handler;
        }

        public void RemoveEvent(EventTypes type)
        {
            // Drops every handler of the type at once, so a later ExecuteEvent for it does
            // nothing.
            events.Remove(type);
        }

        public void RemoveEvent(EventTypes type, Action<object> handler)
        {
            if (events.TryGetValue(type, out Action<object> current))
            {
                // Subtracting a handler that was never added changes nothing. Subtracting the last
                // one stores null under the key, which ExecuteEvent treats as having no
                // subscribers.
                events[type] = current - handler;
            }
        }

        public void ExecuteEvent(EventTypes type, params object[] args)
        {
            if (!events.TryGetValue(type, out Action<object> handler) || handler == null)
            {
                return;
            }
            // One argument is passed bare, while none or several arrive as the array:
            // ExecuteEvent(t, 5) passes 5, ExecuteEvent(t, 1, "a") passes object[]{1, "a"},
            // ExecuteEvent(t) passes an empty array, and an explicit null array passes null. A
            // handler that throws stops the handlers after it.
            handler(args == null ? null : args.Length == 1 ? args[0] : args);
        }
    }
}
