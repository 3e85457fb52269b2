using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Expert mode: the HUD shows a sequence of colours, one per highlight slot. Popping blobs in that
/// order scores sequenceBonus, and the HUD then flashes and deals a new sequence.
/// </summary>
public class NormalGameRules : DefaultGameRules
{
	public int sequenceBonus;

	private string sequence = string.Empty;
	private int sequenceIndex;

	public override void StartNewGame()
	{
		base.StartNewGame();
		puzzle.Score.ShowNormalModeHud(true);
		PickNewSequence();
		ShowSequence();
	}

	/// <summary>
	/// Deals one colour per HUD highlight from the blobs on the board, so commoner colours come up
	/// more often.
	/// </summary>
	public void PickNewSequence()
	{
		List<BoardObject.BoardColor> colors = new List<BoardObject.BoardColor>();
		for (int row = 0; row < puzzle.RowCount; ++row)
		{
			for (int col = 0; col < puzzle.columnCount; ++col)
			{
				BoardObject piece = puzzle.GetObject(row, col);
				if (piece && !piece.IsFruit)
				{
					colors.Add(piece.Color);
				}
			}
		}

		sequence = string.Empty;
		sequenceIndex = 0;
		for (int i = 0; i < puzzle.Score.normalModeHighlights.Length && colors.Count > 0; ++i)
		{
			sequence += BoardObject.BoardColorToChar(colors[Random.Range(0, colors.Count)]);
		}
		puzzle.Score.SequenceBonusHighlightReset();
	}

	/// <summary>
	/// The colour to pop next is shown in capitals, which makes its HUD blob blink.
	/// </summary>
	public void ShowSequence()
	{
		string shown = sequence.ToLower();
		if (sequenceIndex < sequence.Length)
		{
			shown = shown.Substring(0, sequenceIndex) + sequence[sequenceIndex] + shown.Substring(sequenceIndex + 1);
		}
		puzzle.Score.ShowSequence(shown);
	}

	public override void PoppedBlob(BoardObject.BoardColor color)
	{
		if (sequenceIndex < sequence.Length && BoardObject.BoardColorToChar(color) == sequence.Substring(sequenceIndex, 1))
		{
			puzzle.Score.SequenceBonusHighlight(sequenceIndex);
			if (++sequenceIndex == sequence.Length)
			{
				puzzle.AddScore((int)(sequenceBonus * chainBonusMult), false);
				puzzle.Score.SequenceBonus(this);
			}
			else
			{
				ShowSequence();
			}
		}
	}

	public override void SetShapeBonus(int shapeBonus)
	{
		puzzle.Score.SetNormalModeShapeCount(numShapeBonus);
	}
}
