// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class FallingObjectSpawner : MonoBehaviour {
  public virtual void Setup(Puzzle p) {} public virtual void StartGame() {} public virtual Transform Spawn() { return null; } public virtual void QueuePiece(GameObject g) {}
  public bool LastPieceWasBomb; public virtual void GameOver(FailStateNames f) {}
}
