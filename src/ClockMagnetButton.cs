/*
 * A power-up button that explodes clocks on the board. The stored upgrade level from 1 to 5
 * selects how many clocks are collected, read once in Start, and how much the cooldown shrinks,
 * read on each SetCooldown call. Levels outside 1 to 5 collect no clocks and keep the full
 * cooldown. It counts uses per game, resets the count in NewGame and reports it in GameOver.
 */
using UnityEngine;

public class ClockMagnetButton : ButtonBehavior
{
	//Number of clocks to extract from the board based on Power-Up Upgrade level
	public int numberOfClocksCollected1; // Level 1 (Default)
	public int numberOfClocksCollected2; // Level 2
	public int numberOfClocksCollected3; // Level 3
	public int numberOfClocksCollected4; // Level 4
	public int numberOfClocksCollected5; // Level 5

	//Cooldown decrease based on Power-Up Upgrade Level
	public int cooldownDecrease1; // Level 1 (Default)
	public int cooldownDecrease2; // Level 2
	public int cooldownDecrease3; // Level 3
	public int cooldownDecrease4; // Level 4
	public int cooldownDecrease5; // Level 5

	public GameObject triggerFX;

	private int numberOfClocksCollected;
	private int clockMagsUsed;
	private long upgradeLevel;

	public override void Start() 
	{
	 	base.Start();
		clockMagsUsed = 0;

		upgradeLevel = Statistics.GetInstance().GetTransactional(TransactionalNames.ClockMagnetUpgrade);
		// Outside levels 1 to 5, numberOfClocksCollected is 0, so ButtonAction explodes nothing.
		if (upgradeLevel >= 1 && upgradeLevel <=5)
		{
			switch(upgradeLevel)
			{
			case 1:
				numberOfClocksCollected = numberOfClocksCollected1;
				break;
			case 2:
				numberOfClocksCollected = numberOfClocksCollected2;
				break;
			case 3:
				numberOfClocksCollected = numberOfClocksCollected3;
				break;
			case 4:
				numberOfClocksCollected = numberOfClocksCollected4;
				break;
			case 5:
				numberOfClocksCollected = numberOfClocksCollected5;
				break;
			}
		}
		else
		{
			numberOfClocksCollected = 0;
		}
	}
	
	protected override int SetCooldown()
	{
		int tempCooldown;

		long upgradeLevel = Statistics.GetInstance().GetTransactional(TransactionalNames.ClockMagnetUpgrade);
		if (upgradeLevel >= 1 && upgradeLevel <=5)
		{
			switch(upgradeLevel)
			{
			case 1:
				tempCooldown = turnCooldown - cooldownDecrease1;
				break;
			case 2:
				tempCooldown = turnCooldown - cooldownDecrease2;
				break;
			case 3:
				tempCooldown = turnCooldown - cooldownDecrease3;
				break;
			case 4:
				tempCooldown = turnCooldown - cooldownDecrease4;
				break;
			case 5:
				tempCooldown = turnCooldown - cooldownDecrease5;
				break;
			default:
				tempCooldown = turnCooldown;
				break;
			}
		}
		else
		{
			tempCooldown = turnCooldown;
		}

		// The cooldown never drops below one turn: a turnCooldown of 4 with a decrease of 6 gives
		// -2, which becomes 1.
		if(tempCooldown < 1)
		{
			tempCooldown = 1;
		}

		return tempCooldown;
	}

	public override void ButtonAction()
	{
		clockMagsUsed++;
		// Adds to the lifetime statistic, while clockMagsUsed counts only this game.
		Statistics.GetInstance().RecordAdditive(StatNames.ClockMagnetsUsed, 1);

		if (triggerFX)
		{
			// The effect spawns at the prefab's own position and is parented under the score
			// controller's power-up effects parent.
			GameObject currentTriggerFX = (GameObject)Instantiate(triggerFX, triggerFX.transform.position, Quaternion.identity);
			currentTriggerFX.gameObject.transform.parent = Puzzle.GetPuzzle().scoreController.powerupFXParent.transform;
		}

		// Takes the first clocks in the order the tag search returns them; with 3 clocks on the
		// board and 5 allowed, all 3 explode.
		GameObject[] clocks = GameObject.FindGameObjectsWithTag("Clock");
		for(int i=0; i<clocks.Length && i<numberOfClocksCollected; ++i)
		{
			clocks[i].GetComponent<BoardObject>().ExplodeLoadedObject();
		}
	}

	public override void NewGame(Puzzle puzzle)
	{
		base.NewGame(puzzle);
		clockMagsUsed = 0;
	}

	public override void GameOver(Puzzle puzzle)
	{
		base.GameOver(puzzle);

		// Reports the number of magnets used this game; NewGame resets the count.
		Analytics.LogEventWithValue(Analytics.Event.ClockMagnetsUsed, clockMagsUsed);
	}

}
