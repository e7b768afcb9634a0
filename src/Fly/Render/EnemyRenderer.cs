using Fly.Domain;
using Game.Util;
using UnityEngine;

namespace Fly.Render
{
    public class EnemyRenderer
    {
        /// <summary>
        /// The sprite named as the enemy, from Enemies.
        /// </summary>
        public Sprite GetSprite(Enemy enemy)
        {
            return ResourceLoader.Load<Sprite>("Enemies/" + enemy.Name);
        }
    }
}
