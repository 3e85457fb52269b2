// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class TipManager : MonoBehaviour { public static TipManager GetInstance() { return null; } public void ChooseTip() {} public void CheckForNewTip() {} }
