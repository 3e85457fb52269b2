/*
 * At start, raises the spawn likelihood of chosen special objects by an amount picked from the
 * player's upgrade level for one transactional stat. Levels 1 to 5 choose upgrade1 to upgrade5,
 * and any other level adds nothing. Only a DefaultSpawner is changed.
 */
using UnityEngine;

public class IncreaseFruitSpawnProbability : MonoBehaviour
{
    public TransactionalNames   stat; 
    public GameObject[]         boardObject;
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
        
        if (Puzzle.GetPuzzle().Spawner is DefaultSpawner)
        {
	        DefaultSpawner spawner = (DefaultSpawner)Puzzle.GetPuzzle().Spawner;
        	
	        for (int i = 0; i < spawner.specialObjects.Length; ++i)
	        {
            	for (int j = 0; j < boardObject.Length; ++j)
            	{
                    // Each match adds once, so an object listed twice in boardObject gets the
                    // amount twice.
                    if (spawner.specialObjects[i].objectToSpawn == boardObject[j])
            	    {
            	        spawner.specialObjects[i].spawnLikelihood += add;
            	    }
            	}
            }
        }
	}
}
