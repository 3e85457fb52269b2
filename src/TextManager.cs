// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class TextManager : MonoBehaviour { public string[] inGameChatter; public static TextManager GetInstance() { return null; }
  public string GetGameOverWinText() { return null; } public string GetGameOverBlobText() { return null; } public string GetGameOverTimedText() { return null; } public string GetGameOverSkullText() { return null; } public string GetGameOverFruitText() { return null; } public string GetGameOverGenericText() { return null; }
  public string GetMenuSpecificText(WordBalloonController.MenuType t) { return null; } public string GetRandomGenericMenuText() { return null; } public string GetRandomGameplayText() { return null; } }
