// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class TutorialTextScript : MonoBehaviour { public void CleanUp() {} }
