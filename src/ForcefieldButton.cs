/*
 * Barrier power button. SetCooldown reads the upgrade level in stat and returns the shortened
 * cooldown, and also stores the barrier's duration and row count for that level. ButtonAction
 * spawns the forcefield prefab with those stored values, and TurnsCompleted counts the barrier's
 * turns down, moving the inherited lastTurn back while the count stays positive.
 */
using UnityEngine;
public class ForcefieldButton : ButtonBehavior
{
	public GameObject forcefield;
	public TransactionalNames stat;
	public int cooldownDecrease2;
	public int cooldownDecrease3;
	public int cooldownDecrease4;
	public int cooldownDecrease5;
	//number of rows from the top the barrier will be
	public int rowsFromTop1;
	public int rowsFromTop2;
	public int rowsFromTop3;
	public int rowsFromTop4;
	public int rowsFromTop5;
	public int numberLastingTurns1;
	public int numberLastingTurns2;
	public int numberLastingTurns3;
	public int numberLastingTurns4;
	public int numberLastingTurns5;
	/// <summary>
	/// Filled by SetCooldown; they stay 0 until it has run, and ButtonAction uses whatever it last
	/// stored.
	/// </summary>
	private int numLasting;
	private int numRows;
	private int preCountingTurns;
	public override void Start()
	{
		base.Start();
	}
	protected override int SetCooldown()
	{
		long currentUpgradeLevel = Statistics.GetInstance().GetTransactional(stat);
		int newCooldown = turnCooldown;
		// Level 1 and unknown levels use the level-1 duration and rows with no cooldown reduction.
		switch(currentUpgradeLevel)
		{
			case 1:
				numLasting = numberLastingTurns1;
				numRows = rowsFromTop1;
				break;
			case 2:
				newCooldown = turnCooldown - cooldownDecrease2;
				numLasting = numberLastingTurns2;
				numRows = rowsFromTop2;
				break;
			case 3:
				newCooldown = turnCooldown - cooldownDecrease3;
				numLasting = numberLastingTurns3;
				numRows = rowsFromTop3;
				break;
			case 4:
				newCooldown = turnCooldown - cooldownDecrease4;
				numLasting = numberLastingTurns4;
				numRows = rowsFromTop4;
				break;
			case 5:
				newCooldown = turnCooldown - cooldownDecrease5;
				numLasting = numberLastingTurns5;
				numRows = rowsFromTop5;
				break;
			default:
				newCooldown = turnCooldown;
				numLasting = numberLastingTurns1;
				numRows = rowsFromTop1;
				break;
		}
		// Keeps the cooldown at least 1 even if a decrease exceeds turnCooldown.
		if (newCooldown < 1)
		{
			newCooldown = 1;
		}
		return newCooldown;
	}
	public override void ButtonAction()
	{
		Statistics.GetInstance().RecordAdditive(StatNames.BarriersUsed, 1);
		GameObject barrier = GameObject.Instantiate(forcefield, new Vector3(0,11.9f,0), Quaternion.identity) as GameObject;
		ForceField barrierScript = barrier.GetComponent<ForceField>();
		barrierScript.SetUp(numLasting, numRows);
		// Starts the turn count that TurnsCompleted decrements.
		preCountingTurns = numLasting;
	}
	public override void TurnsCompleted(Puzzle puzzle)
	{
		// With numLasting 3, the first two completed turns leave 2 and 1 and each moves lastTurn
		// back one; the third reaches 0 and does not.
		preCountingTurns--;
		if (preCountingTurns > 0)
		{
			lastTurn--;
		}
        base.TurnsCompleted(puzzle);
	}
}
