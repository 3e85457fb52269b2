// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class BarGraph : MonoBehaviour { public void Setup(string userID, string mode, long rank, string fbID) {} }
