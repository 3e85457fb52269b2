// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class MalWearManager : MonoBehaviour { public enum MalWearNames { Headphones }
  public MalFaceControl malUI, malTutorialUI, malMainMenuUI; public static MalWearManager GetInstance() { return null; }
  public void ChangeWear(MalWearNames n) {} public void RemoveWear() {} public bool GetEquippedMalWear(out MalWearNames n) { n = default; return false; }
  public int SwitchToNextAvailableMalwear(MalWearNames n) { return 0; } public int FindNextAvailable(int i) { return 0; } public MalWearNames GetNameFromIndex(int i) { return default; }
  public void PlayChangeAnimation(MalWearNames n) {} public void PlayQuickChangeAnimation(MalWearNames n) {} public void PlayRemoveWearAnimation() {} }
