/*
 * Applies a one-time power-up to the player. The first Execute after Initialize adds the fixed
 * token from GetProp to the player's health, maximum health and item counts, then broadcasts an
 * ENHANCE event carrying the token. Later calls do nothing until Initialize resets the flag.
 */
using Fly.Domain;
using Game.Logic;

namespace Fly.Logic 
{
    public class EnhanceManager: IInitialize
    {
        private bool hasUsed;

        private IPlayerManager playerManager;
        private GameEventManager gameEventManager;

        public void Initialize()
        {
            hasUsed = false;
            playerManager = BeanFactory.GetBean<IPlayerManager>();
            gameEventManager = BeanFactory.GetBean<GameEventManager>();
        }

        public bool HasUsed()
        {
            return hasUsed;
        }

        public void Execute()
        {
         	if (hasUsed) {
                return;
            }

            hasUsed = true;
            Token token = GetProp();
            
            Player player = playerManager.GetPlayer();
            player.Health += token.HP;
            player.MaxHealth += token.HP;
            player.MissileCount += token.Missile;
            player.ShieldCount += token.Shield;
            player.LightningCount += token.Lightning;

            this.gameEventManager.Broadcast(FlyGameEvent.ENHANCE, token, false);
        }

        public Token GetProp()
        {
            // A new token with the same fixed values is built on each call.
            return new Token() {
                HP = 50,
                Missile = 100,
                Shield = 3,
                Lightning = 5,               
            };
        }
    }
}
