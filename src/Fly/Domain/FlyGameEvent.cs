/*
 * Keeps string event names as static read-only fields, which AdManager and PlayerManager broadcast
 * through GameEventManager. As readonly fields rather than consts, they cannot be used as switch
 * case labels.
 */
namespace Fly.Domain
{
    /// <summary>
    /// The game's own event names, beside those of GameEvent.
    /// </summary>
    public class FlyGameEvent
    {
        public static readonly string AD_SHOW = "ad_show";
        public static readonly string AD_CLOSE = "ad_close";
        public static readonly string AD_REWARD = "ad_reward";
        public static readonly string PLAYER_USE_LIGHTNING = "player_use_lightning";
        public static readonly string BULLET_HIT_SHIELD = "bullet_hit_shield";
        public static readonly string ENEMY_HURT = "enemy_hurt";
        public static readonly string ENEMY_DIED = "enemy_died";
        public static readonly string ENHANCE = "enhance";
        public static readonly string SHOW_GUIDE = "show_guide";
        public static readonly string SHOW_INTRO_MENU = "show_intro_menu";
        public static readonly string SHOW_LEVEL_SELECT = "show_level_select";
        public static readonly string SHOW_SETTING = "show_setting";
    }
}
