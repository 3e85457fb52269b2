/*
 * Clears the whole puzzle board as a powerup button: each press pops every coin-tagged object,
 * rebuilds the board and awards a score picked by the nuke upgrade level. The same upgrade level
 * shortens the button's turn cooldown in SetCooldown, never below one turn. A per-game press count
 * is cleared in NewGame and sent to analytics in GameOver.
 */
using UnityEngine;
using System.Collections.Generic;
using BoardDict = System.Collections.Generic.Dictionary<
	BoardState.Position, BoardState.BoardObjectInfo>;
using ObjectMatches = System.Collections.Generic.List<
	System.Collections.Generic.List<BoardObject>>;

public class NukeButton : ButtonBehavior
{
	/// <summary>
	/// Optional effect prefab. When it is set, a copy is spawned at the prefab's own position under
	/// the score controller's powerup effect parent.
	/// </summary>
	public GameObject nukeFX;
	/// <summary>
	/// These are the turns taken off turnCooldown at upgrade levels 1 to 5. The matching nukeScore
	/// fields are the points awarded at each level.
	/// </summary>
	public int cooldownDecrease1;
	public int cooldownDecrease2;
	public int cooldownDecrease3;
	public int cooldownDecrease4;
	public int cooldownDecrease5;
	public int nukeScore1;
	public int nukeScore2;
	public int nukeScore3;
	public int nukeScore4;
	public int nukeScore5;
	
	/// <summary>
	/// Counts presses in the current game; NewGame resets it and GameOver logs it.
	/// </summary>
	private int nukesUsed = 0;

	public CameraShakeParameters cameraShakeParameters;
	
	public override void ButtonAction()
	{
		Puzzle puzzle = Puzzle.GetPuzzle();
		nukesUsed++;
		
		if(nukeFX != null)
		{
			GameObject newFX = (GameObject)Instantiate(nukeFX, nukeFX.transform.position, Quaternion.identity);
			newFX.gameObject.transform.parent = puzzle.scoreController.powerupFXParent.transform;
		}
		
		// Coins are popped before the board is destroyed, each through its BoardObject component.
		// Tagged objects without that component are skipped.
		GameObject[] allCoins = GameObject.FindGameObjectsWithTag("Coin");
		for(int index = 0; index < allCoins.Length; ++index)
		{
			BoardObject coin = allCoins[index].GetComponent<BoardObject>();
			if(coin != null)
			{
				coin.Pop(0f, 0, false);
			}
		}

		puzzle.mainCamera.ShakeCamera(cameraShakeParameters);
		puzzle.DestroyBoard();
		puzzle.SpawnNewLine();
		puzzle.MainCamera.CurrentDropMode = PuzzleCamera.DropMode.Immediate;
		Statistics.GetInstance().RecordAdditive(StatNames.NukesUsed, 1);
		// The score follows the upgrade level 2 to 5; level 1 or any other level gives nukeScore1.
		int nukeScore;
		switch (Statistics.GetInstance().GetTransactional(TransactionalNames.NukeUpgrade))
		{
		case 2:
			nukeScore = nukeScore2;
			break;
		case 3:
			nukeScore = nukeScore3;
			break;
		case 4:
			nukeScore = nukeScore4;
			break;
		case 5:
			nukeScore = nukeScore5;
			break;
		default:
			nukeScore = nukeScore1;
			break;
		}
		puzzle.Score.AddScore(nukeScore, transform, ScoreController.ScoreType.Boost, 0, false);
		
		// A drip effect is spawned once for each colour that still has any object with that piece
		// tag. The seven colours give at most seven drips.
		GameObject pieceOrange = GameObject.FindGameObjectWithTag("Piece Orange");
		if(pieceOrange)
		{
			puzzle.Score.SpawnDripFX(BoardObject.BoardColor.Orange);
		}
		GameObject pieceRed = GameObject.FindGameObjectWithTag("Piece Red");
		if(pieceRed)
			puzzle.Score.SpawnDripFX(BoardObject.BoardColor.Red);
		GameObject pieceYellow = GameObject.FindGameObjectWithTag("Piece Yellow");
		if(pieceYellow)
			puzzle.Score.SpawnDripFX(BoardObject.BoardColor.Yellow);
		GameObject pieceGreen = GameObject.FindGameObjectWithTag("Piece Green");
		if(pieceGreen)
			puzzle.Score.SpawnDripFX(BoardObject.BoardColor.Green);
		GameObject piecePink = GameObject.FindGameObjectWithTag("Piece Pink");
		if(piecePink)
			puzzle.Score.SpawnDripFX(BoardObject.BoardColor.Pink);
		GameObject piecePurple = GameObject.FindGameObjectWithTag("Piece Purple");
		if(piecePurple)
			puzzle.Score.SpawnDripFX(BoardObject.BoardColor.Purple);
		GameObject pieceBlue = GameObject.FindGameObjectWithTag("Piece Blue");
		if(pieceBlue)
			puzzle.Score.SpawnDripFX(BoardObject.BoardColor.Blue);
	}
	
	/// <summary>
	/// Example: turnCooldown 10 with cooldownDecrease3 = 4 at upgrade 3 gives 6, while a decrease
	/// of 12 would give -2, which is raised to 1. Levels outside 1 to 5, including 0, keep the full
	/// turnCooldown, unlike the score, where they fall back to level 1.
	/// </summary>
	protected override int SetCooldown()
	{
		long upgradeValue = Statistics.GetInstance().GetTransactional(TransactionalNames.NukeUpgrade);
		
		int toRet;
		switch (upgradeValue)
		{
		case 1:
			toRet = turnCooldown - cooldownDecrease1;
			break;
		case 2:
			toRet = turnCooldown - cooldownDecrease2;
			break;
		case 3:
			toRet = turnCooldown - cooldownDecrease3;
			break;
		case 4:
			toRet = turnCooldown - cooldownDecrease4;
			break;
		case 5:
			toRet = turnCooldown - cooldownDecrease5;
			break;
		default:
			toRet = turnCooldown;
			break;
		}
		if(toRet < 1)
			toRet = 1;
		
		return toRet;
	}
	public override void NewGame(Puzzle puzzle)
	{
		// The base reset runs first, then the per-game counter is cleared.
		base.NewGame(puzzle);
		nukesUsed = 0;
	}
	public override void GameOver(Puzzle puzzle)
	{
		base.GameOver(puzzle);
		
		Analytics.LogEventWithValue(Analytics.Event.NukesUsed, nukesUsed);

	}
	
}
