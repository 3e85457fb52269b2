/*
 * Loads new copies of a prefab into board slots that exist and are not fruit or already loaded.
 * Start hooks Turn into the puzzle's turn-complete callbacks and schedules the first injection,
 * and StartGame can inject a fixed number at once. Each injection tries SEARCH_SIZE random cells
 * and keeps the one with the best spawn quality. It places the prefab only if that quality beats
 * minimumRequiredQuality, and a placement schedules the next injection turn.
 */
using UnityEngine;

public class BlobInjector : MonoBehaviour
{
    public GameObject prefabToInject;
    public int minTurnsBeforeInjection;
    public int maxTurnsBeforeInjection;
    public float minimumRequiredQuality;
    public GameObject spawnEffect;
    public int numberToSpawnOnStartup;
    public int minimumLevelToSpawn;
    public int maximumLevelToSpawn;
    static readonly int SEARCH_SIZE = 5;
    int turnCount;
    int nextInjectTurn;

    void Start () 
	{
        Puzzle.GetPuzzle().RegisterTurnCompleteCallback(Turn);
        turnCount = 0;
		ComputeNextInjectTurn();
    }

	public void ComputeNextInjectTurn()
	{
	   if(maxTurnsBeforeInjection > 0)
	   {
        	// The integer Random.Range leaves out its maximum, so with a min of 2 and a max of 5
        	// the next injection falls 2 to 4 turns after the current count.
        	nextInjectTurn = turnCount + UnityEngine.Random.Range(minTurnsBeforeInjection, maxTurnsBeforeInjection);
	   }
	   else
	   {
		// A value of -1 turns off turn-driven injection, because Turn only injects when
		// nextInjectTurn is 0 or more.
		nextInjectTurn = -1;
	   }
	}
	
	public void StartGame(Puzzle puzzle)
    {
        if(numberToSpawnOnStartup > 0)
        {
            for(int i = 0; i < numberToSpawnOnStartup; ++i)
            {
                Inject (puzzle);
            }
        }
    }

    void Inject(Puzzle puzzle)
    {
        int rowToFill = -1;
		int columnToPutObject = -1;
		float maximumFillQualityFound = 0f;
		
		// do a search to find the position where it would be most desirable to inject the thing
		for(int i = 0;i < SEARCH_SIZE;++i)
		{
			int candidateCol = UnityEngine.Random.Range(0, puzzle.Lanes.Length);  // generate random column
			// The row is drawn from 0 up to the column's highest occupied row, inclusive.
			int candidateRow = UnityEngine.Random.Range(0, puzzle.GetHighestOccupiedRow(candidateCol) + 1);
			BoardObject candidate = puzzle.GetObject(candidateRow, candidateCol);

			if(candidate && !candidate.IsFruit && !candidate.Loaded)
			{
				var fillQuality = PuzzleUtils.ComputeSpawnQuality(candidateRow, candidateCol, prefabToInject.tag, puzzle);
				
				if(fillQuality > maximumFillQualityFound)
				{
					// better than what we have so far
					rowToFill = candidateRow;
					columnToPutObject = candidateCol;
					maximumFillQualityFound = fillQuality;
					
					// A quality of 1 counts as the best possible, so the search ends early.
					if(fillQuality == 1f)
					{
						// this is a perfect fill, no need to continue the search
						break;
					}
				}
			}
		}
		
		// A failed search leaves nextInjectTurn as it is, so Turn tries again on every later turn
		// until a placement succeeds.
		if(maximumFillQualityFound > 0f && maximumFillQualityFound > minimumRequiredQuality)
		{
	        BoardObject bo = puzzle.GetObject(rowToFill, columnToPutObject);
	        GameObject o = Instantiate(prefabToInject, Vector3.zero, bo.transform.rotation) as GameObject;
	        bo.LoadObject(o);
	        bo.Hiccup();
			
			if(spawnEffect)
	        {
	            Instantiate(spawnEffect, bo.transform.position, bo.transform.rotation);
	        }
			
			ComputeNextInjectTurn();
		}
    }

    void Turn(Puzzle puzzle)
    {
        turnCount++;

        bool allowedToSpawn = true; 

        if( maximumLevelToSpawn > 0 || minimumLevelToSpawn > 0)
        {
            int level = puzzle.Level;
            
            // A maximum of zero or less means there is no upper level limit.
            if(maximumLevelToSpawn > 0 && level > maximumLevelToSpawn)
            {
                // level over max, no injections
                allowedToSpawn = false;
            }
            else if(level < minimumLevelToSpawn)
            {
                // level under min, no injections
                allowedToSpawn = false;
                
            }
        }

        if(allowedToSpawn && nextInjectTurn >= 0 && turnCount >= nextInjectTurn)
        {
            Inject(puzzle);
        }
    }
}
