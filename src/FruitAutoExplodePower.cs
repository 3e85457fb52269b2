/*
 * Once loaded onto a board object, asks the puzzle to activate that cell; activation then explodes
 * it. The two flags make registration and the explosion happen at most once each.
 */
using UnityEngine;

public class FruitAutoExplodePower : SpecialPower {
	private bool exploded;
	private bool activating;
	BoardObject boardObject;
	
	public override void Activate(Puzzle puzzle, int row, int column) {
		if (exploded) {
			return;
		}
		
		exploded = true;
		puzzle.Explode(row, column);
	}
		
	public override void Loaded(BoardObject newParent) {
		
		Logger.Log ("LOADED");
		boardObject = newParent;
		if (!activating) {
			boardObject.PuzzleController.RegisterForActivation(boardObject.Row, boardObject.Column);
			activating = true;
		}
	}
	
	public override void Placed(Puzzle puzzle, BoardObject newParent) {
	}
}
