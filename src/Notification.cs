// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class Notification : MonoBehaviour { public bool CanShow { get { return false; } } public void Show() {} }
