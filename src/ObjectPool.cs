// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ObjectPool : MonoBehaviour { public GameObject PoolInstantiate(GameObject prefab, Vector3 p, Quaternion r) { return null; } public void PoolDestroy(GameObject g) {} }
