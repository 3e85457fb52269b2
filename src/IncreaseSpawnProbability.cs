/*
 * At start, overwrites one tuning field of a special-piece entry on the normal line spawner. The
 * value comes from the player's upgrade level for a transactional stat. It applies only for levels
 * 1 to 5, and only when the rules are DefaultGameRules whose spawner is a LineSpawnerNormal. Only
 * the first entry whose first spawnable piece carries tagToAdjust is changed.
 */
using UnityEngine;

public class IncreaseSpawnProbability : MonoBehaviour
{
    /// <summary>
    /// Names the special-piece field that receives the upgrade value.
    /// </summary>
    public enum AdjustmentType
    {
        IdealCountInStack,
        IdealCountInRow,
        MaxPerRow,
        NewRowsBeforeSpawn,
        NewRowMinAddition,
        NewRowMaxAddition,
    }

    public TransactionalNames   stat; 
    public string               tagToAdjust;
    public AdjustmentType       fieldToAdjust;
    public float    upgrade1;
    public float    upgrade2;
    public float    upgrade3;
    public float    upgrade4;
    public float    upgrade5;
    
	private void Start()
    {
        long level  = Statistics.GetInstance().GetTransactional(stat);
        float add   = 0.0f;
        
        switch (level)
        {
        case 1:
            add = upgrade1;
            break;
        case 2:
            add = upgrade2;
            break;
        case 3:
            add = upgrade3;
            break;
        case 4:
            add = upgrade4;
            break;
        case 5:
            add = upgrade5;
            break;
        default:
            add = 0;
            break;
        }
        
        // Unlike the fruit version, the chosen value replaces the field instead of being added.
        // Levels outside 1 to 5 are filtered out here rather than writing 0.
        if (level >= 1 && level <= 5 && Puzzle.GetPuzzle().Rules is DefaultGameRules)
        {
	        DefaultGameRules rule = (DefaultGameRules)Puzzle.GetPuzzle().Rules;
	        if (rule.Spawner is LineSpawnerNormal)
	        {
	            LineSpawnerNormal spawner = (LineSpawnerNormal)rule.Spawner;
	        	
	            for (int i = 0; i < spawner.specialPieces.Length; ++i)
	            {
	                // Only objectsToSpawn[0] is compared, so the entry's first piece decides the
	                // match.
	                if (spawner.specialPieces[i].objectsToSpawn[0].piece.tag == tagToAdjust)
	                {
	                    switch(fieldToAdjust)
	                    {
	                    case AdjustmentType.IdealCountInStack:
	                        spawner.specialPieces[i].idealCountInStack = add;
	                        break;
	                    case AdjustmentType.IdealCountInRow:
	                        spawner.specialPieces[i].idealCountPerRow = add;
	                        break;
	                    case AdjustmentType.MaxPerRow:
	                        spawner.specialPieces[i].maximumPerRow = add;
	                        break;
	                    case AdjustmentType.NewRowsBeforeSpawn:
	                        spawner.specialPieces[i].newRowsBeforeSpawning = add;
	                        break;
	                    case AdjustmentType.NewRowMinAddition:
	                        spawner.specialPieces[i].newRowMinAddition = add;
	                        break;
	                    case AdjustmentType.NewRowMaxAddition:
	                        spawner.specialPieces[i].newRowMaxAddition = add;
	                        break;
	                    }
	                    
	                    // Stops after the first matching entry; later entries with the same tag
	                    // keep their values.
	                    break;
	                }
	            }
	        }
	    }
	}
}
