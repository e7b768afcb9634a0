using System;

namespace Fly.Domain
{
    [Serializable]
    public class LevelInfo
    {
        public string ID;
        public string Name;
        public string EnemyGunName;
        public string EnemyMissileName;

        /// <summary>
        /// The best saved result, null until the level is won.
        /// </summary>
        public LevelResult BestResult { get; set; }
    }
}
