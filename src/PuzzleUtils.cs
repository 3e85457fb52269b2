/*
 * Scores how well a tile with a given tag fits at a board position. The score starts at 1 and
 * loses a penalty for each nearby tile with the same tag, and the penalty falls off with distance,
 * so a lower score means more clustering. ComputeSpawnQualityNewRow scores a row that is not yet
 * on the board. It calls ComputeSpawnQuality with row -1, which checks only the rows above, then
 * subtracts for matches in the pending row array.
 */
using UnityEngine;
using System;

public class PuzzleUtils
{
	public static float ComputeSpawnQualityNewRow( GameObject[] newRow, int column, string searchTag, Puzzle puzzle )
	{
		int laneCount = puzzle.Lanes.Length;
		float qualityFactor = ComputeSpawnQuality( -1, column, searchTag, puzzle );
		// Columns wrap: with 6 lanes, the left neighbour of column 0 is column 5 and the right
		// neighbour of column 5 is column 0.
		int leftColumn = column > 0 ? column - 1 : laneCount - 1;
		int rightColumn = column + 1 < laneCount ? column + 1 : 0;

		if( newRow[ leftColumn ] != null && newRow[ leftColumn ].tag.Equals( searchTag ) )
			qualityFactor -= 0.4f;

		if( newRow[ rightColumn ] != null && newRow[ rightColumn ].tag.Equals( searchTag ) )
			qualityFactor -= 0.4f;

		// A match two columns away costs 0.2, half the penalty for an adjacent match.
		int leftColumnTwo = leftColumn > 0 ? leftColumn - 1 : laneCount - 1;
		int rightColumnTwo = rightColumn + 1 < laneCount ? rightColumn + 1 : 0;

		if( newRow[ leftColumnTwo ] != null && newRow[ leftColumnTwo ].tag.Equals( searchTag ) )
			qualityFactor -= 0.2f;

		if( newRow[ rightColumnTwo ] != null && newRow[ rightColumnTwo ].tag.Equals( searchTag ) )
			qualityFactor -= 0.2f;

		return qualityFactor;
	}

	public static float ComputeSpawnQuality( int row, int column, string searchTag, Puzzle puzzle )
	{
		int laneCount = puzzle.Lanes.Length;
		float qualityFactor = 1f;

		if( row > -1 )
		{
			// first check that it's not adjacent to a tile of the same type
			int laneRange = 3;
			// Offsets 1 and 2 cost 0.4 and 0.2 per match; with 6 lanes, column 1 at offset 2 wraps
			// to column 5.
			for( int laneOffset = 1; laneOffset < laneRange; ++laneOffset )
			{
				// check left
				int checkColumnLeft = column - laneOffset >= 0 ? column - laneOffset : laneCount + ( column - laneOffset );

				// check right
				int checkColumnRight = column + laneOffset < laneCount ? column + laneOffset : column + laneOffset - laneCount;

				BoardObject obj = puzzle.GetObject( row, checkColumnLeft );
				if( obj && obj.gameObject.tag.Equals( searchTag ) )
				{
					qualityFactor -= 0.4f / laneOffset;
				}

				obj = puzzle.GetObject( row, checkColumnRight );
				if( obj && obj.gameObject.tag.Equals( searchTag ) )
				{
					qualityFactor -= 0.4f / laneOffset;
				}
			}
		}

		// second check that it's not above/below a tile of the same type
		int verticalRange = 4;
		// Upward scanning stops one row past the row GetHighestOccupiedRow reports for this
		// column.
		int highestObjectRow = puzzle.GetHighestOccupiedRow( column ) + 1;
		int leftColumn = column > 0 ? column - 1 : laneCount - 1;
		int rightColumn = column + 1 < laneCount ? column + 1 : 0;
		for( int rowOffset = 1; rowOffset < verticalRange; ++rowOffset )
		{
			int upperRow = row + rowOffset <= highestObjectRow ? row + rowOffset : -1;
			int lowerRow = row - rowOffset >= 0 ? row - rowOffset : -1;
			// Both bounds only move outward as the offset grows, so once neither row is valid, no
			// later offset can give a valid row.
			if( upperRow == -1 && lowerRow == -1 ) 
			{
				break;
			}
			if( upperRow > -1 )
			{
				BoardObject obj = puzzle.GetObject( upperRow, column );
				if( obj && obj.gameObject.tag.Equals( searchTag ) )
				{
					// Matches in the same column cost 0.7, 0.35 and about 0.23 at offsets 1 to 3.
					// Nothing clamps the score, so matches directly above and below give 1 - 1.4 =
					// -0.4.
					qualityFactor -= 0.7f / rowOffset;
				}

				// test left and right of this too
				BoardObject leftObj = puzzle.GetObject( upperRow, leftColumn );
				if( leftObj && leftObj.gameObject.tag.Equals( searchTag ) )
				{
					qualityFactor -= 0.4f / rowOffset;
				}

				BoardObject rightObj = puzzle.GetObject( upperRow, rightColumn );
				if( rightObj && rightObj.gameObject.tag.Equals( searchTag ) )
				{
					qualityFactor -= 0.4f / rowOffset;
				}
			}
			if( lowerRow > -1 )
			{				
				BoardObject obj = puzzle.GetObject( lowerRow, column );
				if( obj && obj.gameObject.tag.Equals( searchTag ) )
				{
					qualityFactor -= 0.7f / rowOffset;
				}

				// test left and right of this too
				BoardObject leftObj = puzzle.GetObject( lowerRow, leftColumn );
				if( leftObj && leftObj.gameObject.tag.Equals( searchTag ) )
				{
					qualityFactor -= 0.4f / rowOffset;
				}

				BoardObject rightObj = puzzle.GetObject( lowerRow, rightColumn );
				if( rightObj && rightObj.gameObject.tag.Equals( searchTag ) )
				{
					qualityFactor -= 0.4f / rowOffset;
				}
			}
		}

		return qualityFactor;
	}
}
