/*
 * A finished level's numbers; ScoreManager fills it and LevelManager saves it as JSON.
 */
using System;

namespace Fly.Domain
{
    [Serializable]
    public class LevelResult
    {
        public int HpLeft;
        public int HpTotal;
        public int Damage;
        public int EnemyHpTotal;
        public int Score;
        public int Star;
    }
}
