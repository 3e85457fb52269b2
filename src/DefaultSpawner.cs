// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class DefaultSpawner : FallingObjectSpawner { [System.Serializable] public class SpecialObject { public GameObject objectToSpawn; public float spawnLikelihood; } public SpecialObject[] specialObjects; }
