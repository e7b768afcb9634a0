/*
 * An enum of bot states that has a single value, NORMAL.
 */
namespace Game.Domain
{
    public enum BotStatus
    {
        NORMAL
    }
}
