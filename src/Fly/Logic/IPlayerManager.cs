/*
 * The player's state, hits and power-ups, as other managers reach them.
 */
using Fly.Domain;
using Game.Domain;

namespace Fly.Logic
{
    public interface IPlayerManager
    {
        Player GetPlayer();

        void Hit(Bullet bullet);

        void UseLightning();

        void UseShield();
    }
}
