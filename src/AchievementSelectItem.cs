// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class AchievementSelectItem : MonoBehaviour { public int GetWorth() { return 0; } public bool GetCompletion() { return false; } }
