using Game.Domain;

namespace Fly.Domain
{
    /// <summary>
    /// A reward: what it adds to the player once collected.
    /// </summary>
    public class Token : Agent
    {
        public float HP { get; set; }
        public int Missile { get; set; }
        public int Shield { get; set; }
        public int Lightning { get; set; }

        public bool IsEmpty()
        {
            return HP == 0 && Missile == 0 && Shield == 0 && Lightning == 0;
        }
    }
}
