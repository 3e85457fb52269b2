/*
 * Hands the puzzle its rules and falling-object spawner, then starts the game. Each reference is
 * used as it is when it is already a child of this object. Otherwise a copy is instantiated,
 * parented here and passed to the puzzle instead.
 */
using UnityEngine;
using System.Collections;

public class GameMode : MonoBehaviour
{
    public GameRules rules;
    public FallingObjectSpawner fruitSpawner;
	
	// Use this for initialization
	private IEnumerator Start ()
	{
        Puzzle puzzle = Puzzle.GetPuzzle();
		
		if (rules.transform.parent != transform)
		{
			GameObject temp = GameObject.Instantiate(rules.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
	        temp.transform.parent = transform;
            GameRules realRules = temp.GetComponent<GameRules>();
            puzzle.Rules = realRules;
		}
		else
		{
			puzzle.Rules = rules;
		}
		
		if (fruitSpawner.transform.parent != transform)
		{
	        GameObject temp = GameObject.Instantiate(fruitSpawner.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
	        temp.transform.parent = transform;
            FallingObjectSpawner realSpawner = temp.GetComponent<FallingObjectSpawner>();
            puzzle.Spawner = realSpawner;
		}
		else
		{
			puzzle.Spawner = fruitSpawner;
		}
        
		// Waiting one frame lets the new copies run their own Start before StartGame.
		// Destroy(this) then removes only this component, not the GameObject.
		yield return null;
        puzzle.StartGame();
        Destroy(this);
	}
}
