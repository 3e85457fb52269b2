// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class MalAnimation : MonoBehaviour { public void SetWorried(bool w) {} }
