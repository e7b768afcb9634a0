namespace Game.Util
{
    public class TimeFormater
    {
        /// <summary>
        /// "mm:ss", such as 75 seconds as "01:15".
        /// </summary>
        public static string Format(int seconds)
        {
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
