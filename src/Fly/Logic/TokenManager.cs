using Fly.Domain;
using Game.Logic;
using UnityEngine;

namespace Fly.Logic
{
    /// <summary>
    /// Rewards dropped by enemies, until the player collects them.
    /// </summary>
    public class TokenManager : AgentManager<Token>
    {
        /// <summary>
        /// Adds the token to the player as EnhanceManager adds its boost; a token is collected
        /// once.
        /// </summary>
        public void Collect(Token token)
        {
            if (GetAgent(token.ID) == null)
            {
                return;
            }
            RemoveAgent(token);
            Player player = BeanFactory.GetBean<IPlayerManager>().GetPlayer();
            player.Health += token.HP;
            player.MaxHealth += token.HP;
            player.MissileCount += token.Missile;
            player.ShieldCount += token.Shield;
            player.LightningCount += token.Lightning;
            Debug.Log("token collect : hp=" + token.HP + ", missile=" + token.Missile + ", shield=" + token.Shield + ", lightning=" + token.Lightning);
        }
    }
}
