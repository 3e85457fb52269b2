// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class LevelSelect : MonoBehaviour { public enum Area { Island, Desert, Arctic, Swamp, Forest, Moon, Candy, WukArea }
  public static LevelSelect GetInstance() { return null; } public void Load() {} public void SetEnvironmentIndex(int i) {} public void HideEnvironment() {} public void ChangeLevelTutorial() {} public bool ColorAcceptable(BoardObject.BoardColor c) { return false; } public string GetSelectedEnvironment() { return null; } }
