using UnityEngine;

namespace Game.Util
{
    public class ResourceLoader
    {
        /// <summary>
        /// Gives null when there is no such resource.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
    }
}
