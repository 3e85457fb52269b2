using UnityEngine;
using System.Collections.Generic;

/// Spawner for new rows that pop in after combos clear.
public class LineSpawner : MonoBehaviour {
  public List<GameObject> pieces;

  /// Spawns in a row at the bottom of the stage.
  public virtual void SpawnNewLine(Puzzle puzzle) {
    // The row is added before filling, so row 0 is the new, empty bottom row.
    puzzle.AddRow();

    int laneCount = puzzle.Lanes.Length;
    for (int i = 0; i < laneCount; i++) {
      GameObject piece = null;

      LevelSelect levelSelect = LevelSelect.GetInstance();
      while (piece == null) {
        // Rejected prefabs are removed from pieces for good, so at least one acceptable
        // board-object prefab must remain or the list runs out.
        int pieceIndex = Random.Range(0, pieces.Count);
        BoardObject prefabBoardObject = pieces[pieceIndex].GetComponent<BoardObject>();

        // Drop any piece that isn't a board object or whose color
        // is not acceptable for the selected level
        if (prefabBoardObject && levelSelect.ColorAcceptable(prefabBoardObject.Color)) {
          piece = pieces[pieceIndex];
        } else {
          pieces.RemoveAt(pieceIndex);
        }
      }

      // Spawn the new piece, getting a default object from the pool system
      GameObject newPieceRef = ObjectPoolManager.GetBlobPool().PoolInstantiate(piece,
          Vector3.zero, Quaternion.identity);
      if (newPieceRef) {
        // Without dynamic batching each renderer is given its own material instance instead of
        // sharing the prefab's.
        if (!QualityControlManager.GetInstance().UseDynamicBatching) {
          MeshRenderer[] bits = newPieceRef.GetComponentsInChildren<MeshRenderer>(true);
          // There are multiple renderers on the same prefab now,
          // we need to duplicate all materials that aren't already dups
          for (int k = 0; k < bits.Length; k++) {
            if (bits[k].material == bits[k].sharedMaterial) {
              bits[k].material = Object.Instantiate(bits[k].sharedMaterial) as Material;
            }
          }
        }

        // Insert the piece into the board at the bottom
        BoardObject newPieceBoard = newPieceRef.GetComponent<BoardObject>();
        if (newPieceBoard) {
          puzzle.AddObject(newPieceBoard, 0, i);
          newPieceBoard.Place();

          // Offset the piece so it starts below the real board location
          newPieceRef.transform.position = newPieceRef.transform.position
              - (newPieceRef.transform.up * puzzle.RowSize);


          // Called exactly once per lane in lane order; LineSpawnerNormal uses that count as the
          // lane index.
          GameObject specialFX = TryToSpawnSpecial(puzzle);

          // If this piece was selected as a special piece, splat its fx on.
          if (specialFX) {
            // Clone power attachment onto piece
            GameObject temp = Object.Instantiate(specialFX, Vector3.zero, newPieceRef.transform.rotation)
                as GameObject;
            newPieceBoard.LoadObject(temp);
          }
        } else {
          Logger.Error("New piece is not a BoardObject! (prefab: " + piece.name + ")");
        }
      } else {
        Logger.Error("Failed to allocate new board piece! (prefab: " + piece.name + ")");
      }
    }

    // Runs after every lane is filled, letting subclasses reset per-row state.
    LineFinished(puzzle);
  }

  protected virtual GameObject TryToSpawnSpecial(Puzzle puzzle) {
    return null;
  }

  protected virtual void LineFinished(Puzzle puzzle) {

  }
}
