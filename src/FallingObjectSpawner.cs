using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands the puzzle its falling pieces. The next piece waits in the puzzle's next-fruit slot; a
/// queued piece (from a power-up) goes before it. Subclasses choose the pieces.
/// </summary>
public class FallingObjectSpawner : MonoBehaviour
{
	// Height on the lane, in units, where a piece starts to fall.
	public float dropHeight;

	protected Puzzle puzzle;

	private List<GameObject> queue = new List<GameObject>();
	private BoardObject nextPiece;
	private BoardObject fallingPiece;
	private bool lastPieceWasBomb;

	public bool LastPieceWasBomb
	{
		get { return lastPieceWasBomb; }
	}

	public virtual void Setup(Puzzle puzzle)
	{
		this.puzzle = puzzle;
	}

	public virtual void StartGame()
	{
		ClearPieces();
		queue.Clear();
		lastPieceWasBomb = false;
		ShowNextPiece();
	}

	public virtual void QueuePiece(GameObject piece)
	{
		queue.Add(piece);
	}

	/// <summary>
	/// Starts the next piece falling and returns it; null when there is nothing to spawn.
	/// </summary>
	public virtual Transform Spawn()
	{
		BoardObject piece;
		if (queue.Count > 0)
		{
			piece = ((GameObject)Instantiate(queue[0])).GetComponent<BoardObject>();
			queue.RemoveAt(0);
		}
		else
		{
			piece = nextPiece;
			ShowNextPiece();
		}

		fallingPiece = piece;
		if (piece == null)
		{
			return null;
		}

		lastPieceWasBomb = piece.GetComponentInChildren<BombPower>() != null;
		piece.Drop(puzzle, dropHeight);
		return piece.transform;
	}

	public virtual void GameOver(FailStateNames failState)
	{
		ClearPieces();
	}

	// A mode torn down mid-game takes its pieces with it.
	void OnDestroy()
	{
		ClearPieces();
	}

	protected virtual GameObject PickPiece()
	{
		return null;
	}

	private void ShowNextPiece()
	{
		nextPiece = null;
		GameObject prefab = PickPiece();
		if (prefab)
		{
			GameObject piece = puzzle.Rules.FruitPreSpawn((GameObject)Instantiate(prefab));
			piece.transform.parent = puzzle.NextFruitSlot;
			piece.transform.localPosition = Vector3.zero;
			piece.transform.localRotation = Quaternion.identity;
			nextPiece = piece.GetComponent<BoardObject>();
		}
	}

	// Removes the waiting piece, and the falling one if it has not landed.
	private void ClearPieces()
	{
		if (nextPiece)
		{
			Destroy(nextPiece.gameObject);
		}
		if (fallingPiece && fallingPiece.Row < 0)
		{
			Destroy(fallingPiece.gameObject);
		}
	}
}
