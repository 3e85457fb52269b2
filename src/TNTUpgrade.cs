/*
 * At Start, reads the TNT upgrade level and rewrites the puzzle rules' TNT score multiplier and
 * initial score. Levels 2–5 multiply the multiplier and add an increment, while level 1 or any
 * other value leaves both unchanged. The results are written back into the shared rules object, so
 * each Start scales whatever values the rules hold at that moment.
 */
using UnityEngine;

public class TNTUpgrade : MonoBehaviour {

	public float TNTScoreMultiplierIncrease2;
	public float TNTScoreMultiplierIncrease3;
	public float TNTScoreMultiplierIncrease4;
	public float TNTScoreMultiplierIncrease5;

	public int TNTScoreIncrement2;
	public int TNTScoreIncrement3;
	public int TNTScoreIncrement4;
	public int TNTScoreIncrement5;
	
	void Start () {
		float startScoreMultiplier = Puzzle.GetPuzzle().Rules.TNTScoreMultiplier;
		int startScoreInitial = Puzzle.GetPuzzle().Rules.TNTScoreInitial;
		
		float newScoreMultiplier = startScoreMultiplier;
		int newScoreInitial = startScoreInitial;
		
		// Identifies the TNT upgrade level
		long upgradeLevel = Statistics.GetInstance().GetTransactional(TransactionalNames.TNTUpgrade);
		
		// Example: a starting multiplier of 1.5 with TNTScoreMultiplierIncrease3 = 2 gives 3.0 at
		// level 3, and an initial score of 100 with TNTScoreIncrement3 = 50 gives 150.
		switch (upgradeLevel)
		{
			// When it's level 1, don't change the values
			case 1:
				break;
			case 2:
				newScoreMultiplier = startScoreMultiplier * TNTScoreMultiplierIncrease2;
				newScoreInitial = startScoreInitial + TNTScoreIncrement2;
				break;
			case 3:
				newScoreMultiplier = startScoreMultiplier * TNTScoreMultiplierIncrease3;
				newScoreInitial = startScoreInitial + TNTScoreIncrement3;
				break;
			case 4:
				newScoreMultiplier = startScoreMultiplier * TNTScoreMultiplierIncrease4;
				newScoreInitial = startScoreInitial + TNTScoreIncrement4;
				break;
			case 5:
				newScoreMultiplier = startScoreMultiplier * TNTScoreMultiplierIncrease5;
				newScoreInitial = startScoreInitial + TNTScoreIncrement5;
				break;
		} 
		
		Puzzle.GetPuzzle().Rules.TNTScoreMultiplier = newScoreMultiplier;
		Puzzle.GetPuzzle().Rules.TNTScoreInitial = newScoreInitial;
	}
}
