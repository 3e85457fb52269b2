/*
 * A ButtonBehavior that queues pieceToSpawn on the puzzle's spawner when pressed, counts the
 * presses and logs that count as an analytics event at game over. In Start it scales the puzzle
 * rules' bomb score multiplier and initial bomb score by the purchased level of stat. SetCooldown
 * shortens the base turn cooldown by the level of the BombUpgrade transactional.
 */
using UnityEngine;

public class SpawnPieceButton : ButtonBehavior
{
    public GameObject pieceToSpawn;
    public TransactionalNames stat;

    public float bombScoreMultiplierIncrease1;
    public float bombScoreMultiplierIncrease2;
    public float bombScoreMultiplierIncrease3;
    public float bombScoreMultiplierIncrease4;
    public float bombScoreMultiplierIncrease5;
    public int bombScoreIncrement2;
    public int bombScoreIncrement3;
    public int bombScoreIncrement4;
    public int bombScoreIncrement5;
    
    public int cooldownDecrease1;
    public int cooldownDecrease2;
    public int cooldownDecrease3;
    public int cooldownDecrease4;
    public int cooldownDecrease5;

    private int numBombsUsed;

	public override void Start()
	{
		base.Start();
		numBombsUsed = 0;
		
		// Levels 1 to 5 pick a tuning set, and any other level, including 0, leaves the rules
		// unchanged. Level 1 scales only the multiplier. Example: multiplier 1.0, increase2 1.5,
		// initial score 100 and increment2 50 at level 2 give 1.5 and 150.
		long bombLevel = Statistics.GetInstance().GetTransactional(stat);
		
		float bombScoreMultiplier = Puzzle.GetPuzzle().Rules.BombScoreMultiplier;
		int bombScoreAdd = Puzzle.GetPuzzle().Rules.bombScoreIntial;
		switch(bombLevel)
		{
		    case 1:
				bombScoreMultiplier = bombScoreMultiplier * bombScoreMultiplierIncrease1;
		        break;
		    case 2:
				bombScoreMultiplier = bombScoreMultiplier * bombScoreMultiplierIncrease2;
				bombScoreAdd = bombScoreAdd + bombScoreIncrement2;
		        break;
		    case 3:
				bombScoreMultiplier = bombScoreMultiplier * bombScoreMultiplierIncrease3;
				bombScoreAdd = bombScoreAdd + bombScoreIncrement3;
		        break;
		    case 4:
				bombScoreMultiplier = bombScoreMultiplier * bombScoreMultiplierIncrease4;
				bombScoreAdd = bombScoreAdd + bombScoreIncrement4;
		        break;
		    case 5:
				bombScoreMultiplier = bombScoreMultiplier * bombScoreMultiplierIncrease5;
				bombScoreAdd = bombScoreAdd + bombScoreIncrement5;
		        break;
		    default:
		        break;
		}
		// The new values are written back into the shared puzzle rules, so each Start applies them
		// to whatever values the rules hold at that moment.
		Puzzle.GetPuzzle().Rules.BombScoreMultiplier = bombScoreMultiplier;
		Puzzle.GetPuzzle().Rules.bombScoreIntial = bombScoreAdd;
	}

    protected override int SetCooldown() 
    {
        long storeAmount = Statistics.GetInstance().GetTransactional(TransactionalNames.BombUpgrade);
    	int newTurns;
    	
        switch (storeAmount)
        {
		    case 1:
				newTurns = turnCooldown - cooldownDecrease1;
				break;
		    case 2:
				newTurns = turnCooldown - cooldownDecrease2;
				break;
		    case 3:
				newTurns = turnCooldown - cooldownDecrease3;
				break;
		    case 4:
				newTurns = turnCooldown - cooldownDecrease4;
				break;
		    case 5:
				newTurns = turnCooldown - cooldownDecrease5;
				break;
            default:
                newTurns = turnCooldown;
                break;
        }
        
        // The cooldown never drops below one turn: turnCooldown 5 with a decrease of 2 gives 3,
        // and with a decrease of 7 gives 1.
        if (newTurns < 1)
        {
        	newTurns = 1;
        }
        
        return newTurns;
    }
    
    public override void ButtonAction()
    {
        Puzzle.GetPuzzle().Spawner.QueuePiece(pieceToSpawn);
        numBombsUsed++;
    }

    public override void NewGame(Puzzle puzzle)
    {
        base.NewGame(puzzle);
    }

    public override void GameOver(Puzzle puzzle)
    {
        base.GameOver(puzzle);
        Analytics.LogEventWithValue(Analytics.Event.BombsUsed, numBombsUsed);
    }
}
