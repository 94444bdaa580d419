using System;
using System.Collections.Generic;

namespace SimpleMessageSystem
{
    /// <summary>
    /// Delivers messages to the listeners registered for their type, in registration order.
    /// </summary>
    public static class SMS
    {
        private class Listner
        {
            public uint Id;
            public MessageType Type;
            public Action<Message> Callback;
        }

        private static uint _nextId = 1;
        private static List<Listner> _listners = new List<Listner>();

        /// <summary>
        /// Returns the id that RemoveListner takes. The flag is kept for the callers that pass it;
        /// delivery is the same either way.
        /// </summary>
        public static uint AddListner(Action<Message> listener, MessageType type, bool flag = true)
        {
            uint id = _nextId++;
            _listners.Add(new Listner() { Id = id, Type = type, Callback = listener });
            return id;
        }

        public static void RemoveListner(uint listenerId)
        {
            _listners.RemoveAll(l => l.Id == listenerId);
        }

        public static void SendMessage(MessageType type)
        {
            SendMessage(new Message(type));
        }

        public static void SendMessage(Message message)
        {
            // A copy, so a listener may add or remove listeners while the message goes out.
            foreach (Listner listner in _listners.ToArray())
            {
                if (listner.Type == message.Type && _listners.Contains(listner))
                {
                    listner.Callback(message);
                }
            }
        }
    }
}
