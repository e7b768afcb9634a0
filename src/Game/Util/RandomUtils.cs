/*
 * A thin wrapper over UnityEngine.Random.Range, whose float form can return both min and max.
 */
namespace Game.Util
{
    public class RandomUtils
    {
        public static float Range(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
