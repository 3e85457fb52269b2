// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class BoardObject : MonoBehaviour {
  public enum BoardColor { Red, Orange, Yellow, Green, Blue, Purple, Pink, Brown, Turquoise, Moon, Any }
  public BoardColor color; public BoardColor Color { get { return color; } }
  public bool isFruit; public bool IsFruit { get { return isFruit; } }
  public bool explodeRainbow;
  public int Row, Column; public bool Loaded; public PuzzleCamera Camera; public Puzzle PuzzleController;
  public bool CanBeAbsorbed() { return false; } public bool CanCombineWith(BoardObject o) { return false; } public void CombineWith(BoardObject o) {}
  public bool MatchesMyColor(BoardObject o, bool exact) { return false; } public bool FallBack(int row, bool first) { return false; }
  public void LandWhenDestroyed() {} public void MoveToPosition(Vector3 p) {} public void Pop(float delay, int distance, bool rainbow) {}
  public void ActivateSpecial() {} public void Place() {} public void LoadObject(GameObject o) {} public void Hiccup() {} public void ExplodeLoadedObject() {}
  public static string BoardColorToChar(BoardColor c) { return null; } public static BoardColor CharToBoardColor(string c) { return default; }
}
