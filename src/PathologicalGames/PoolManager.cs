/*
 * Keeps a global registry of spawn pools keyed by pool name, plus internal helpers to toggle a
 * GameObject and read its active state.
 */
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        /// <summary>
        /// A "dictionary" of SpawnPools, keyed by the pool name.
        /// </summary>
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public static class PoolManagerUtils
    {
        /// <summary>
        /// Activates or deactivates the given GameObject.
        /// </summary>
        internal static void SetActive(GameObject obj, bool state)
        {
            obj.SetActive(state);
        }

        /// <summary>
        /// <see cref="SetActive"/>
        /// </summary>
        internal static bool activeInHierarchy(GameObject obj)
        {
            // Also reflects the parents, so it is false when any ancestor is inactive.
            return obj.activeInHierarchy;
        }
    }
}
