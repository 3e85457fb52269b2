/*
 * Button power that pops the countdown objects with the lowest CountdownTime on the board. Start
 * sets how many are taken per use from the CountdownDestroyUpgrade level, and SetCooldown shortens
 * the base turnCooldown for that level. Each use is counted in persistent statistics and in a
 * per-game counter that NewGame resets and GameOver sends to analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class DestroyCountdownButton : ButtonBehavior
{
	public GameObject activateSkullSmasherFX;
	/// <summary>
	/// Number of targets per use, read from the upgrade level only in Start.
	/// </summary>
	int upgradedNumberToDestroy;
	public int numToDestroy1;
	public int numToDestroy2;
	public int numToDestroy3;
	public int numToDestroy4;
	public int numToDestroy5;
	public int cooldownDecrease2;
	public int cooldownDecrease3;
	public int cooldownDecrease4;
	public int cooldownDecrease5;
	int numSkullSmashersUsed;
	public override void ButtonAction()
	{
    	numSkullSmashersUsed++;
		Statistics.GetInstance().RecordAdditive(StatNames.SkullSmashersUsed, 1);
		if(activateSkullSmasherFX)
		{
			GameObject skullEffect = GameObject.Instantiate(activateSkullSmasherFX, activateSkullSmasherFX.transform.position, Quaternion.identity) as GameObject;
			// The effect is parented under the score controller's powerupFXParent.
			skullEffect.gameObject.transform.parent = Puzzle.GetPuzzle().scoreController.powerupFXParent.transform;
		}
		List<GameObject> used = new List<GameObject>();
		// Each pass picks one target, and used stops the same object being picked twice. With
		// countdowns 5, 2, 2, 7 and a count of 2, the strict less-than takes the first 2 and then
		// the second. Passes beyond the number of tagged objects find nothing.
		for (int x = 0; x < upgradedNumberToDestroy; x++)
		{
			GameObject toDestroy = null;
			int lowestCountdown = -1;
			
			GameObject[] objects = GameObject.FindGameObjectsWithTag("Countdown");
			for (int y = 0; y < objects.Length; y++)
			{
				CountdownPower objectCountdown = objects[y].GetComponentInChildren<CountdownPower>();
	            if (objectCountdown != null)
				{
	                int objectCountdownValue = objectCountdown.CountdownTime;
					// -1 means no candidate has been chosen in this pass yet.
					if (lowestCountdown == -1 || objectCountdownValue < lowestCountdown)
					{
						bool previouslyUsed = used.Contains(objects[y]);
						if (previouslyUsed == false)
						{
							lowestCountdown = objectCountdownValue;
							toDestroy = objects[y];
						}
					}
				}
			}
			if (toDestroy != null)
			{
				BoardObject toDestroyBoardObject = toDestroy.GetComponent<BoardObject>();
				if (toDestroyBoardObject != null)
				{
					// Popped with zero delay; a target with no BoardObject is still marked used
					// but not popped.
					Puzzle.GetPuzzle().RegisterForPop(toDestroyBoardObject.Row, toDestroyBoardObject.Column, 0.0f, 0);
				}
				used.Add(toDestroy);
			}
		}
	}
	
	public override void Start()
	{		
		base.Start();
		numSkullSmashersUsed = 0;
		long currentUpgradeLevel = Statistics.GetInstance().GetTransactional(TransactionalNames.CountdownDestroyUpgrade);
		// Levels 1–5 pick their own field; 0, negative or higher levels fall through to
		// numToDestroy5.
		switch(currentUpgradeLevel)
		{
			case 1:
				upgradedNumberToDestroy = numToDestroy1;
				break;
			case 2:
				upgradedNumberToDestroy = numToDestroy2;
				break;
			case 3:
				upgradedNumberToDestroy = numToDestroy3;
				break;
			case 4:
				upgradedNumberToDestroy = numToDestroy4;
				break;
			case 5:
				upgradedNumberToDestroy = numToDestroy5;
				break;
			default:
				upgradedNumberToDestroy = numToDestroy5;
				break;
		}
	}
	protected override int SetCooldown()
	{
		long currentUpgradeLevel = Statistics.GetInstance().GetTransactional(TransactionalNames.CountdownDestroyUpgrade);
		int newCooldown;
		// Levels 2–5 subtract their decrease; level 1 and any other level keep turnCooldown. For
		// example, turnCooldown 8 with cooldownDecrease3 of 3 gives 5, and the result never drops
		// below 1.
		switch(currentUpgradeLevel)
		{
			case 2:
				newCooldown = turnCooldown - cooldownDecrease2;
				break;
			case 3:
				newCooldown = turnCooldown - cooldownDecrease3;
				break;
			case 4:
				newCooldown = turnCooldown - cooldownDecrease4;
				break;
			case 5:
				newCooldown = turnCooldown - cooldownDecrease5;
				break;
			default:
				newCooldown = turnCooldown;
				break;
		}
		if (newCooldown < 1)
		{
			newCooldown = 1;
		}
		return newCooldown;
	}
	public override void NewGame(Puzzle puzzle)
	{
		base.NewGame(puzzle);
		numSkullSmashersUsed = 0;
	}
	public override void GameOver(Puzzle puzzle)
	{
		base.GameOver(puzzle);
		Analytics.LogEventWithValue(Analytics.Event.SkullSmashersUsed, numSkullSmashersUsed);
	}
}
