using Fly.Domain;
using Game.Logic;

namespace Fly.Logic
{
    public class ScoreManager
    {
        /// <summary>
        /// A new result on each call. The score is the enemy health destroyed plus ten points for
        /// each health point left; the stars follow the share of health left: 3 from 80%, 2 from
        /// 50%, 1 above 0.
        /// </summary>
        public LevelResult GetResult()
        {
            Player player = BeanFactory.GetBean<IPlayerManager>().GetPlayer();
            EnemyManager enemyManager = BeanFactory.GetBean<EnemyManager>();
            LevelResult result = new LevelResult();
            result.HpLeft = (int)player.Health;
            result.HpTotal = (int)player.MaxHealth;
            result.Damage = (int)enemyManager.GetKillDamage();
            result.EnemyHpTotal = (int)enemyManager.GetTotalHp();
            result.Score = result.Damage + result.HpLeft * 10;
            float hpRate = player.MaxHealth > 0 ? player.Health / player.MaxHealth : 0;
            result.Star = hpRate >= 0.8f ? 3 : hpRate >= 0.5f ? 2 : hpRate > 0 ? 1 : 0;
            return result;
        }
    }
}
