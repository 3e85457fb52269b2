// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class TimedGameRules : DefaultGameRules { public float GetInitialTime; }
