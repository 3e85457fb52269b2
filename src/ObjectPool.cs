using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses clones instead of destroying them. PoolInstantiate hands out an inactive clone of the
/// prefab (sending it PoolReset) or makes a new one (sending it PoolAllocate with this pool);
/// PoolDestroy deactivates a clone and keeps it here for the next request.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	private Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	private Dictionary<GameObject, List<GameObject>> inactive = new Dictionary<GameObject, List<GameObject>>();

	public GameObject PoolInstantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> free;
		// A clone can be destroyed while pooled, with the board it was popped from (a nuke pops
		// its coins, then clears the board); it is dropped.
		if (inactive.TryGetValue(prefab, out free))
			free.RemoveAll(clone => clone == null);
		if (free != null && free.Count > 0)
		{
			GameObject reused = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			reused.transform.parent = null;
			reused.transform.position = position;
			reused.transform.rotation = rotation;
			reused.SetActive(true);
			reused.BroadcastMessage("PoolReset", SendMessageOptions.DontRequireReceiver);
			return reused;
		}

		GameObject clone = (GameObject)Instantiate(prefab, position, rotation);
		prefabOf[clone] = prefab;
		clone.BroadcastMessage("PoolAllocate", this, SendMessageOptions.DontRequireReceiver);
		return clone;
	}

	public void PoolDestroy(GameObject clone)
	{
		GameObject prefab = prefabOf[clone];
		clone.SetActive(false);
		clone.transform.parent = transform;
		if (!inactive.ContainsKey(prefab))
		{
			inactive[prefab] = new List<GameObject>();
		}
		inactive[prefab].Add(clone);
	}
}
