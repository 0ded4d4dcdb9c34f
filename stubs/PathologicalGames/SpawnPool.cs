// Replaces PathologicalGames' SpawnPool and SpawnPoolsDict: a pool that reuses despawned copies of a prefab.
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		Dictionary<Transform, Stack<Transform>> despawned = new Dictionary<Transform, Stack<Transform>>();
		Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		// An active copy of prefab: one despawned before, or else a new one kept under the pool.
		public Transform Spawn(Transform prefab)
		{
			Stack<Transform> free;
			if (despawned.TryGetValue(prefab, out free) && free.Count > 0) {
				Transform reused = free.Pop();
				PoolManagerUtils.SetActive(reused.gameObject, true);
				return reused;
			}
			Transform copy = (Instantiate(prefab.gameObject) as GameObject).transform;
			copy.parent = transform;
			prefabOf[copy] = prefab;
			return copy;
		}

		// Deactivates the copy and keeps it for the next Spawn of its prefab.
		public void Despawn(Transform instance)
		{
			PoolManagerUtils.SetActive(instance.gameObject, false);
			Transform prefab = prefabOf[instance];
			if (!despawned.ContainsKey(prefab)) despawned[prefab] = new Stack<Transform>();
			despawned[prefab].Push(instance);
		}
	}

	// The pools by name.
	public class SpawnPoolsDict : Dictionary<string, SpawnPool> { }
}
