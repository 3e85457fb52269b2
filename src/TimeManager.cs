// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class TimeManager : MonoBehaviour { public static TimeManager GetInstance() { return null; } public void StopTime() {} public void ResumeTime() {} }
