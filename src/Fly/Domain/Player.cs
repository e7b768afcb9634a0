/*
 * Adds to Bot the player's constants for health, speed and weapons, its missile, shield and
 * lightning counts, switches enabling the last two, the shield time left and a hide flag.
 * PlayerManager sets these up, moves the player through Anchor and spends the counts.
 */
using Game.Domain;
using UnityEngine;

namespace Fly.Domain
{
    public class Player : Bot
    {
        public static readonly float HP = 100f;
        public static readonly float MOVE_VELOCITY = 3f;
        public static readonly float BULLET_VELOCITY = 12f;
        public static readonly float BULLET_DAMAGE = 2f;
        public static readonly float BULLET_CD = 0.25f;
        public static readonly float MISSILE_VELOCITY = 8f;
        public static readonly float MISSILE_DAMAGE = 10f;
        public static readonly float MISSILE_CD = 1f;
        public static readonly float LIGHTNING_DAMAGE = 50f;
        /// <summary>
        /// The seconds that UseShield puts into ShieldTime.
        /// </summary>
        public static readonly float SHIELD_TIME = 5f;

        private bool hide;

        /// <summary>
        /// The point the view follows; the player flies with it.
        /// </summary>
        public Vector3 Anchor { get; set; }
        public int MissileCount { get; set; }
        public int ShieldCount { get; set; }
        public int LightningCount { get; set; }
        public bool ShieldEnabled { get; set; }
        public bool LightningEnabled { get; set; }
        /// <summary>
        /// Seconds left of the shield in use; 0 when it is down.
        /// </summary>
        public float ShieldTime { get; set; }

        public bool IsHide()
        {
            return hide;
        }

        public void SetHide(bool hide)
        {
            this.hide = hide;
        }
    }
}
