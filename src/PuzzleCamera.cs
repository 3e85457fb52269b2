// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class PuzzleCamera : MonoBehaviour { public enum DropMode { Normal, Immediate } public DropMode CurrentDropMode; public int FindClosestLane() { return 0; } public void ShakeCamera(CameraShakeParameters p) {} }
