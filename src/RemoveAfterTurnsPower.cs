/*
 * Counts turns since the power was first placed and, once turnsToExplode turns have passed,
 * registers its board cell for activation, which explodes it. myState is 0 before placement, 1
 * while counting and 2 once registered. It swaps the parent model's texture at 2 and 1 remaining
 * turns.
 */
using UnityEngine;

public class RemoveAfterTurnsPower : SpecialPower
{
	public int turnsToExplode;
	int initialTurn;
	int remainingTurns;
	int myState;
	BoardObject boardObject;
	
	public Texture2D texture1;
	public Texture2D texture2;

	public override void Activate(Puzzle puzzle, int row, int column)
	{
		puzzle.Explode(row, column);
	}

	public override void Loaded(BoardObject newParent)
	{
		boardObject = newParent;
	}
	
	public override void Placed(Puzzle puzzle, BoardObject newParent)
	{
		// Only the first placement starts the countdown, so moving the object later doesn't reset
		// it.
		if (myState == 0)
		{
			boardObject = newParent;
			initialTurn = boardObject.PuzzleController.Rules.TurnsSinceStart;
			remainingTurns = turnsToExplode;
			myState = 1;
		}
	}
	
	public void Update()
	{
		if (myState == 1)
		{
			if (remainingTurns > 0)
			{
				int currentTurn = boardObject.PuzzleController.Rules.TurnsSinceStart;
				int diff = currentTurn - initialTurn;
				// E.g. turnsToExplode 3, placed at turn 5, now turn 7, leaves 1 turn.
				remainingTurns = turnsToExplode - diff;
			}
			else
			{
				// Registration happens once, on the frame after remaining turns reach zero,
				// because myState becomes 2.
				if (boardObject)
				{
					boardObject.PuzzleController.RegisterForActivation(boardObject.Row, boardObject.Column);
				}
				myState = 2;
			}
			
			MeshRenderer modelRenderer = gameObject.transform.parent.gameObject.GetComponent<MeshRenderer>();
			if (modelRenderer)
			{	

				if (remainingTurns == 2)
				{
					modelRenderer.renderer.material.SetTexture("_MainTex", texture2);
				}
				else if (remainingTurns == 1)
				{
					modelRenderer.renderer.material.SetTexture("_MainTex", texture1);
				}
			}
		}
	}
}
