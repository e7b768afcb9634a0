using UnityEngine;

namespace Game.Util
{
    public class CameralUtils
    {
        /// <summary>
        /// The main camera's view in world units.
        /// </summary>
        public static float GetViewHeight()
        {
            return Camera.main.orthographicSize * 2;
        }

        public static float GetViewWidth()
        {
            return GetViewHeight() * Camera.main.aspect;
        }
    }
}
