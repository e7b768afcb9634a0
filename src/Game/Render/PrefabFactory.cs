/*
 * Caches prefabs by resource path, so only the first request for a path goes through
 * ResourceLoader.
 */
using Game.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Render
{
    public class PrefabFactory
    {
        private IDictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Each prefab is loaded once and kept.
        /// </summary>
        public GameObject GetPrefab(string path)
        {
            if (!prefabs.ContainsKey(path))
            {
                // A path with no resource caches null and is not loaded again.
                prefabs.Add(path, ResourceLoader.Load<GameObject>(path));
            }
            return prefabs[path];
        }
    }
}
