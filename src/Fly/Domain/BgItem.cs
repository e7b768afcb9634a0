using Game.Domain;

namespace Fly.Domain
{
    /// <summary>
    /// Scenery: a background object of the mission.
    /// </summary>
    public class BgItem : Bot
    {
    }
}
