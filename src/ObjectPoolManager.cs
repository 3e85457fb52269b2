using UnityEngine;

/// <summary>
/// Scene singleton that owns the pools; the blob pool serves the board's pieces.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
	private static ObjectPoolManager instance;

	private ObjectPool blobPool;

	void Awake()
	{
		instance = this;
		blobPool = gameObject.AddComponent<ObjectPool>();
	}

	public static ObjectPool GetBlobPool()
	{
		return instance.blobPool;
	}
}
