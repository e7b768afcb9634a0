/*
 * Plain data for a timed buff: its owner, a factor that Bot multiplies together per buff type, its
 * start time and its remaining time.
 */
namespace Game.Domain
{
    public class BaseBuff
    {
        public float StartTime { get; set; }
        public string OwnerId { get; set; }
        public float Factor { get; set; }
        public float RemainTime { get; set; }
        public float MaxRemainTime { get; set; }
    }
}
