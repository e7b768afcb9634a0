/*
 * Immutable event made of a string type and an optional payload, plus the shared event type names
 * as static strings. Listeners read Data by casting, so the payload depends on the type. In the
 * handlers shown, GAME_STATUS_CHANGE carries a GameStatus and TICK carries the float frame
 * duration that GameTimer adds up.
 */
namespace Game.Domain
{
    public class GameEvent
    {
        public static readonly string TICK = "tick";
        public static readonly string FIXED_TICK = "fixed_tick";
        public static readonly string BOT_ADD = "bot_add";
        public static readonly string BOT_REMOVE = "bot_remove";
        public static readonly string BULLET_FIRE = "bullet_fire";
        public static readonly string BULLET_HIT = "bullet_hit";
        public static readonly string SCENE_LOAD = "scene_load";
        public static readonly string SCENE_DESTROY = "scene_destroy";
        public static readonly string GAME_PAUSE = "game_pause";
        public static readonly string GAME_RESUME = "game_resume";
        public static readonly string GAME_STATUS_CHANGE = "game_status_change";
        public static readonly string GAME_WIN = "game_win";
        public static readonly string GAME_LOSE = "game_lose";
        public static readonly string UI_CLICK = "ui_click";
        public static readonly string UI_FORWARD = "ui_forward";
        public static readonly string UI_BACK = "ui_back";
        public static readonly string LANGUAGE_CHANGE = "language_change";

        public string Type { get; }
        public object Data { get; }

        public GameEvent(string type)
        {
            Type = type;
            Data = null;
        }

        public GameEvent(string type, object data)
        {
            Type = type;
            Data = data;
        }
    }
}
