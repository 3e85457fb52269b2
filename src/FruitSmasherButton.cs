/*
 * Acts as a power-up button that plays a hammer animation and then pops fruit on the board, and
 * reports its use count at game over. The stored upgrade level sets both the fruit limit and the
 * cooldown. Start reads the level once for the limit, and SetCooldown reads it again on every
 * call. A level other than 1 to 5 gives a limit of 0 and the unchanged base cooldown.
 */
using System;
using System.Collections;
using UnityEngine;
public class FruitSmasherButton : ButtonBehavior
{
	private int numberOfFruitCollected;
	private int upgradedFruitCollected;
	public int numberOfFruitCollected1;
	public int numberOfFruitCollected2;
	public int numberOfFruitCollected3;
	public int numberOfFruitCollected4;
	public int numberOfFruitCollected5;
	public int cooldownDecrease1;
	public int cooldownDecrease2;
	public int cooldownDecrease3;
	public int cooldownDecrease4;
	public int cooldownDecrease5;
	private GameObject fruitSmasherHammer;
	public GameObject fruitSmashFX;
	public AudioClip fruitSmashSFX;
	public float timeBeforeSmashFX;
	public float hammerDownTime;
	private int numFruitSmashers;
	public override void Start()
	{
		base.Start();
		this.numFruitSmashers = 0;
		this.puzzle = Puzzle.GetPuzzle();
		this.fruitSmasherHammer = this.puzzle.scoreController.fruitSmashHammer;
		long upgradeLevel = Statistics.GetInstance().GetTransactional(TransactionalNames.FruitSmasherUpgrade);
		// Level 0, or any level above 5, sets the limit to 0. With the <= test in HammerSmash, a
		// limit of 0 still pops one fruit.
		switch (upgradeLevel)
		{
		case 1L:
			this.upgradedFruitCollected = this.numberOfFruitCollected1;
			break;
		case 2L:
			this.upgradedFruitCollected = this.numberOfFruitCollected2;
			break;
		case 3L:
			this.upgradedFruitCollected = this.numberOfFruitCollected3;
			break;
		case 4L:
			this.upgradedFruitCollected = this.numberOfFruitCollected4;
			break;
		case 5L:
			this.upgradedFruitCollected = this.numberOfFruitCollected5;
			break;
		default:
			this.upgradedFruitCollected = 0;
			break;
		}
	}
	protected override int SetCooldown()
	{
		long upgradeLevel = Statistics.GetInstance().GetTransactional(TransactionalNames.FruitSmasherUpgrade);
		int cooldown;
		switch (upgradeLevel)
		{
		case 1L:
			// Example: turnCooldown 10 with cooldownDecrease1 of 4 gives 6. The clamp below raises
			// any result under 1 to 1.
			cooldown = this.turnCooldown - this.cooldownDecrease1;
			break;
		case 2L:
			cooldown = this.turnCooldown - this.cooldownDecrease2;
			break;
		case 3L:
			cooldown = this.turnCooldown - this.cooldownDecrease3;
			break;
		case 4L:
			cooldown = this.turnCooldown - this.cooldownDecrease4;
			break;
		case 5L:
			cooldown = this.turnCooldown - this.cooldownDecrease5;
			break;
		default:
			cooldown = this.turnCooldown;
			break;
		}
		if (cooldown < 1)
		{
			cooldown = 1;
		}
		return cooldown;
	}
	private IEnumerator HammerSmash()
	{
		Utils.SetActiveRecursively(this.fruitSmasherHammer, true);
		Animation animation = this.fruitSmasherHammer.GetComponentInChildren<Animation>();
		animation.Play("smash");
		yield return new WaitForSeconds(this.timeBeforeSmashFX);
		AudioDirector.GetDirector().PlayOneShot(this.fruitSmashSFX, true);
		Instantiate(this.fruitSmashFX, this.fruitSmashFX.transform.position, Quaternion.identity);
		Statistics.GetInstance().RecordAdditive(StatNames.FruitSmashersUsed, 1L);
		int numPopped = 0;
		// Scans rows from the highest index down and columns left to right, and skips fruit
		// carrying a BombPower. Because the test is numPopped <= upgradedFruitCollected, a limit
		// of 3 pops up to 4 fruit.
		for (int i = this.puzzle.RowCount - 1; i >= 0; i--)
		{
			for (int j = 0; j < this.puzzle.columnCount; j++)
			{
				BoardObject boardObject = this.puzzle.GetObject(i, j);
				if (boardObject != null && boardObject.IsFruit && !boardObject.GetComponent<BombPower>() && numPopped <= this.upgradedFruitCollected)
				{
					this.puzzle.RegisterForPop(i, j, 0f, 0);
					numPopped++;
				}
			}
		}
		yield return new WaitForSeconds(this.hammerDownTime);
		Utils.SetActiveRecursively(this.fruitSmasherHammer, false);
	}
	public override void NewGame(Puzzle puzzle)
	{
		base.NewGame(puzzle);
	}
	public override void GameOver(Puzzle puzzle)
	{
		base.GameOver(puzzle);
		// Reports the presses counted by ButtonAction. The counter is reset only in Start, not in
		// NewGame.
		Analytics.LogEventWithValue(Analytics.Event.FruitSmashersUsed, this.numFruitSmashers);
	}
	public override void ButtonAction()
	{
		StartCoroutine("HammerSmash");
		// The count rises as soon as the coroutine starts, before any fruit pops.
		this.numFruitSmashers++;
	}
}
