using Game.Domain;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Logic
{
    /// <summary>
    /// Event bus: listeners run in the order they were added, and a listener added during a
    /// broadcast first hears the next one.
    /// </summary>
    public class GameEventManager
    {
        private IDictionary<string, IList<Action<GameEvent>>> listeners = new Dictionary<string, IList<Action<GameEvent>>>();

        public void AddListener(string type, Action<GameEvent> listener)
        {
            if (!listeners.ContainsKey(type))
            {
                listeners.Add(type, new List<Action<GameEvent>>());
            }
            listeners[type].Add(listener);
        }

        /// <summary>
        /// Frequent events pass log as false to keep them out of the log.
        /// </summary>
        public void Broadcast(string type, object data = null, bool log = true)
        {
            Broadcast(new GameEvent(type, data), log);
        }

        public void Broadcast(GameEvent gameEvent, bool log = true)
        {
            if (log)
            {
                Debug.Log("broadcast event : " + gameEvent.Type);
            }
            if (!listeners.ContainsKey(gameEvent.Type))
            {
                return;
            }
            foreach (Action<GameEvent> listener in new List<Action<GameEvent>>(listeners[gameEvent.Type]))
            {
                listener(gameEvent);
            }
        }
    }
}
