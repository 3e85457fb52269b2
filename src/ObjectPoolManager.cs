// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ObjectPoolManager : MonoBehaviour { public static ObjectPool GetBlobPool() { return null; } }
