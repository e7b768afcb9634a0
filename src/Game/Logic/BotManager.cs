/*
 * A manager for bots with a DoMove hook that is empty and is not called by this class.
 */
using Game.Domain;

namespace Game.Logic
{
    public class BotManager<T> : AgentManager<T> where T : Bot
    {
        protected virtual void DoMove(T bot, float deltaTime)
        {
        }
    }
}
