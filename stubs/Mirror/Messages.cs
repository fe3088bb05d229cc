// Stand-in for Mirror: network messages (in one process they are handed to the handler as they are, in the order sent).
using System;
using System.Collections.Generic;

namespace Mirror
{
    /// <summary>Marks a struct as a message that RegisterHandler/Send can carry.</summary>
    public interface NetworkMessage
    {
    }

    /// <summary>Sent by NetworkClient.Ready: the client has loaded and wants spawned objects.</summary>
    public struct ReadyMessage : NetworkMessage
    {
    }

    /// <summary>Sent by NetworkClient.AddPlayer: the server is asked to create this client's player.</summary>
    public struct AddPlayerMessage : NetworkMessage
    {
    }

    /// <summary>
    /// Delivers local messages in the order sent. A message sent while a handler runs waits until that handler has
    /// returned, as it would wait for the next network update; a message sent outside any handler is delivered at once.
    /// </summary>
    internal static class LocalMessagePump
    {
        static readonly Queue<Action> pending = new Queue<Action>();
        static bool running;

        public static void Post(Action delivery)
        {
            pending.Enqueue(delivery);
            if (running)
            {
                return;
            }
            running = true;
            try
            {
                while (pending.Count > 0)
                {
                    pending.Dequeue()();
                }
            }
            finally
            {
                running = false;
                pending.Clear();
            }
        }
    }
}
