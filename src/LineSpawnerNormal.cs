using UnityEngine;

///Data structure for what prefabs are spawnable at what level.
[System.Serializable]
public class LevelDependentPieces {
  ///Puzzle piece prefab
  public GameObject piece;
  /// Minimum level on which the prefab should spawn
  public int minimumLevelToSpawn;
}

///Node of the spawn tree.
[System.Serializable]
public class PieceSpawnRules {
  ///Pieces this node can spawn.
  public LevelDependentPieces[] objectsToSpawn;
  ///Maximum number of surprises to have on the board on a line spawn.
  public float idealCountInStack;
  ///If a new row spawned, how many of this node's objects can be spawned on this row?
  public float idealCountPerRow;
  ///Maximum number of puzzles allowed to spawn per row.
  public float maximumPerRow;
  ///Minimum level required to spawn this node's objects.
  public int minimumLevelToSpawn;

  ///Whether or not to spawn after X rows have passed since board initializing, counted per puzzle controller.
  public bool spawnMoreAfterSomeRows;
  ///Rows that have to pass before allowing spawning extra puzzles.
  public float newRowsBeforeSpawning;
  ///Minimum extra spawnable rows allowed after wait.
  public float newRowMinAddition;
  ///Maximum extra spawnable rows allowed after wait.
  public float newRowMaxAddition;

  ///Whether or not to spawn more when timer is running out.
  public bool spawnMoreWhenTimeIsRunningOut;
  ///Seconds left where condition is true.
  public float timeRunningOutSeconds;
  ///Amount to increase when timer runs out.
  public float timeRunningOutCountPerRow;

  ///Whether or not to consider surprise variance on this node.
  public bool considerRandomVariance;
  ///Modifier to use if variance is at a minimum.
  public float modifierAtMinVariance;
  ///Modifier to use if variance is at maximum.
  public float modifierAtMaxVariance;

  /// <summary>
  /// Counts rows down to the next bonus; only changed while the stack is under idealCountInStack.
  /// </summary>
  private float rowDelay;
  ///Weight of spawning, based on a random [0..1] value.
  private float spawnWeight;

  ///Resets the weight on new row spawn.
  public void Reset(Puzzle puzzle) {
    if (puzzle.Level >= minimumLevelToSpawn) {
      CalculateWeight(puzzle);
    } else {
      spawnWeight = 0;
    }
  }

  ///Number of pieces this node may spawn on the current row.
  public int CanSpawnCount() {
    // Rounds to nearest: a weight of 1.4 allows 1 piece, 1.6 allows 2.
    return Mathf.RoundToInt(spawnWeight);
  }

  ///Actually spawns a piece to put on the board.
  public GameObject Spawn(Puzzle puzzle) {
    GameObject returnValue = null;
    // A random start with wraparound picks the first level-eligible entry without always favouring
    // index 0; returns null if none is eligible.
    int index = Random.Range(0, objectsToSpawn.Length);
    int spawnIndex = -1;
    for (int i = 0; i < objectsToSpawn.Length; i++) {
      int candidate = (index + i) % objectsToSpawn.Length;
      if (objectsToSpawn[candidate].minimumLevelToSpawn <= puzzle.Level) {
        spawnIndex = candidate;
        break;
      }
    }

    if (spawnIndex > -1) {
      returnValue = objectsToSpawn[spawnIndex].piece;
    }

    return returnValue;
  }

  ///Calculates the total possible weight of this tree node.
  private void CalculateWeight(Puzzle puzzle) {
    spawnWeight = 0;

    //We have to consider maximum amount in stack.
    int size = GameObject.FindGameObjectsWithTag(objectsToSpawn[0].piece.tag).Length;

    // Counts every tagged object in the scene, so all entries must share the first piece's tag and
    // objectsToSpawn must not be empty.
    if (size < idealCountInStack) {
      spawnWeight = Mathf.Min(idealCountInStack - size, idealCountPerRow);

      if (spawnMoreAfterSomeRows) {
        // With newRowsBeforeSpawning = 3 the delay goes -1 (reset to 3), 2, 1, 0, so the bonus
        // lands every fourth row that reaches here.
        rowDelay--;
        if (rowDelay < 0) {
          rowDelay = newRowsBeforeSpawning;
        } else if(rowDelay == 0) {
          float addition = Mathf.Lerp(newRowMinAddition, newRowMaxAddition,
              Random.value);
          spawnWeight += addition;
        }
      }

      if (spawnMoreWhenTimeIsRunningOut) {
        float remaining = puzzle.Rules.TimeRemaining();
        // Only applies while a timer is running, so a remaining time of 0 adds nothing.
        if (remaining > 0.0f && remaining < timeRunningOutSeconds) {
          spawnWeight += timeRunningOutCountPerRow;
        }
      }

      if (considerRandomVariance) {
        // Lerp clamps RandomVariance to 0..1.
        float addition = Mathf.Lerp(modifierAtMinVariance, modifierAtMaxVariance,
            puzzle.RandomVariance);
        spawnWeight += addition;
      }

      // The cap applies after all bonuses.
      spawnWeight = Mathf.Min(spawnWeight, maximumPerRow);
    }
  }
}

///Spawners spawn new puzzle lines.
public class LineSpawnerNormal : LineSpawner {
  /// These puzzles spawn on a certain level.
  public LevelDependentPieces[] levelDependedntPieces;
  ///Node data structure for spawning puzzle pieces.
  public PieceSpawnRules[] specialPieces;

  ///Pre-allocate a spawn order array to use with computing.
  private GameObject[] spawnOrder;
  ///Pre-allocate pieces to spawn array to use with computing.
  private GameObject[] piecesToSpawn;
  ///How many special pieces have been iterated this line.
  private int pieceCount;

  /// Spawns stuff.
  public override void SpawnNewLine(Puzzle puzzle) {
    //Add all piece additions that occur on a certain level.
    for (int i = 0; i < levelDependedntPieces.Length; i++) {
      // Only an exact level match adds a piece; the slot is then nulled so it is added once. A
      // level skipped over never adds it.
      if (levelDependedntPieces[i] != null &&
          levelDependedntPieces[i].minimumLevelToSpawn == puzzle.Level)
      {
        pieces.Add(levelDependedntPieces[i].piece);
        levelDependedntPieces[i] = null;
      }
    }

    //Initialize spawn order array now that lane count has been set.
    int laneCount = puzzle.Lanes.Length;
    // Sized from the first call's lane count, so the lane count must stay the same afterwards.
    if (null == spawnOrder) {
      spawnOrder = new GameObject[laneCount];
      piecesToSpawn = new GameObject[laneCount];
    }

    //Iterate thru our special pieces, spawn all specials we need this round.
    int count = 0;
    // A random starting node keeps the same node from always getting first claim on lanes.
    int startingIndex = Random.Range(0, specialPieces.Length);
    for (int i = 0; i < specialPieces.Length; i++) {
      int index = (startingIndex + i) % specialPieces.Length;
      specialPieces[index].Reset(puzzle);

      int newPieceCount = specialPieces[index].CanSpawnCount();
      if (newPieceCount > 0 && count < laneCount) {
        // Total specials are capped at one per lane; a null from Spawn uses no slot.
        for (int x = 0; x < newPieceCount && count < laneCount; x++) {
          GameObject newPiece = specialPieces[index].Spawn(puzzle);
          if (newPiece) {
            piecesToSpawn[count] = newPiece;
            count++;
          }
        }
      }
    }

    //Distribute the special pieces over the lanes.
    WeightedDistribution(puzzle);

    //Just spawn the line like old system, but offer a way to get a special piece.
    base.SpawnNewLine(puzzle);
  }

  ///Distributes puzzle pieces to a spawn order to prevent repetition. Very fancy.
  private void WeightedDistribution(Puzzle puzzle) {
    //Assign a nice spawn order.
    for (int i = 0; i < piecesToSpawn.Length; i++) {
      GameObject pieceToSpawn = piecesToSpawn[i];

      if (pieceToSpawn) {
        // Free lanes are scanned from a random start and the best score wins; the first free lane
        // is taken even at score 0, and a score of exactly 1.0 stops the scan.
        float maxScore = 0;
        int bestIndex = -1;
        int startingIndex = Random.Range(0, spawnOrder.Length);

        for (int index = 0; index < spawnOrder.Length; index++) {
          int layoutIndex = (startingIndex + index) % spawnOrder.Length;
          if (null == spawnOrder[layoutIndex]) {
            float scoreCur = PuzzleUtils.ComputeSpawnQualityNewRow(spawnOrder,
                layoutIndex, pieceToSpawn.tag, puzzle);
            if (scoreCur > maxScore || bestIndex < 0) {
              bestIndex = layoutIndex;
              maxScore = scoreCur;
            }

            if (1.0f == scoreCur) {
              break;
            }
          }
        }

        // If every lane is already taken the piece is dropped.
        if (bestIndex >= 0) {
          spawnOrder[bestIndex] = pieceToSpawn;
        }
      } else {
        // piecesToSpawn is filled from index 0 with no gaps, so the first empty slot ends the
        // list.
        break;
      }
    }
  }

  /// Callback for when a new row is completed and ready to drop.
  protected override void LineFinished(Puzzle puzzle) {
    // Clears per-row state so the next row starts with no specials and lane index 0.
    for (int i = 0; i < spawnOrder.Length; i++) {
      spawnOrder[i] = null;
      piecesToSpawn[i] = null;
    }
    pieceCount = 0;
  }

  /// Returns the special piece assigned to the next lane of the row.
  protected override GameObject TryToSpawnSpecial(Puzzle puzzle) {
    // pieceCount equals the lane index because the base class calls this once per lane.
    GameObject returnValue = spawnOrder[pieceCount];

    pieceCount++;

    return returnValue;
  }
}
