/*
 * Stores the agents of one kind and is reached as a bean. Initialize, run by BeanFactory, fetches
 * the event bus and timer and subscribes to TICK. Subclasses override the per-agent OnTick to act
 * on each agent every frame.
 */
using Game.Domain;
using System.Collections.Generic;

namespace Game.Logic
{
    /// <summary>
    /// Keeps agents in the order they were added and calls OnTick for each on every TICK.
    /// </summary>
    public class AgentManager<T> : IInitialize where T : Agent
    {
        private IList<T> agents = new List<T>();
        private GameEventManager gameEventManager;
        private GameTimer gameTimer;

        public virtual void Initialize()
        {
            gameEventManager = BeanFactory.GetBean<GameEventManager>();
            gameTimer = BeanFactory.GetBean<GameTimer>();
            gameEventManager.AddListener(GameEvent.TICK, OnTick);
        }

        public void AddAgent(T agent)
        {
            agents.Add(agent);
        }

        public void RemoveAgent(T agent)
        {
            agents.Remove(agent);
        }

        /// <summary>
        /// A linear search; if IDs repeat, the first added wins, and null means no match.
        /// </summary>
        public T GetAgent(string id)
        {
            foreach (T agent in agents)
            {
                if (agent.ID.Equals(id))
                {
                    return agent;
                }
            }
            return null;
        }

        /// <summary>
        /// A copy, so agents can be removed while looping over it.
        /// </summary>
        public IList<T> GetAgents()
        {
            return new List<T>(agents);
        }

        protected virtual void OnTick(GameEvent gameEvent)
        {
            // The TICK event's Data must be a boxed float holding the frame time, or this cast
            // throws.
            float deltaTime = (float)gameEvent.Data;
            // Because this walks a copy, an agent that an earlier agent's tick removes is still
            // ticked this round, and one added during the loop waits for the next tick.
            foreach (T agent in GetAgents())
            {
                OnTick(agent, deltaTime);
            }
        }

        protected virtual void OnTick(T agent, float deltaTime)
        {
        }

        public GameEventManager GetGameEventManager()
        {
            return gameEventManager;
        }

        public GameTimer GetGameTimer()
        {
            return gameTimer;
        }
    }
}
