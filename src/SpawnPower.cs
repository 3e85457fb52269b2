/*
 * A special power that does nothing when activated but spawns objectToSpawn into the puzzle when
 * popped.
 */
using UnityEngine;
public class SpawnPower : SpecialPower {
  public GameObject objectToSpawn;
  public bool destroySelfOnSpawn;
	public override void Activate(Puzzle puzzle, int row, int column){
		// No-op.
	}
  public override void Popped(Puzzle puzzle, int row, int column) {
    Spawn(puzzle, row, column);
  }
  private void Spawn(Puzzle puzzle, int row, int column) {
    GameObject spawned = Instantiate(objectToSpawn, transform.position, transform.rotation) as GameObject;
    // The spawned object is parented to the lane of the popped cell.
    spawned.transform.parent = puzzle.Lanes[column];
    
    BoardObject boardObject = spawned.GetComponent<BoardObject>();
    // It joins the board only if it carries a BoardObject. Only in that case can the power destroy
    // itself and its attached base effect.
    if(boardObject) {
      puzzle.AddObject(boardObject, row, column);
      boardObject.Place();
      if(destroySelfOnSpawn) {
        if(AttachToBaseFX != null) {
          Destroy(AttachToBaseFX);
        }
        Destroy(gameObject);
      }
    }
  }
}
