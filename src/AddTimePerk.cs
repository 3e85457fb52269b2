/*
 * Picks a time bonus from five inspector values by the perk level stored in a transactional
 * statistic. In Timed mode only, it writes that bonus into the puzzle's timed rules at start.
 */
using UnityEngine;

// This class is used to add to the initial countdown for the 5 Quicker Clocks perks
public class AddTimePerk : MonoBehaviour
{
	public TransactionalNames stat;
	public int timeAdded1;
	public int timeAdded2;
	public int timeAdded3;
	public int timeAdded4;
	public int timeAdded5;

	private Puzzle puzzle;
	private int timeAdded;

	// Use this for initialization
	void Start()
	{
		puzzle = Puzzle.GetPuzzle();
		long statValue = Statistics.GetInstance().GetTransactional(stat);

		// Levels 1 to 5 pick timeAdded1 to timeAdded5; any other level, such as 0, leaves
		// timeAdded at its default of 0.
		switch (statValue)
		{
			case 1L:
			{
				timeAdded = timeAdded1;
				break;
			}

			case 2L:
			{
				timeAdded = timeAdded2;
				break;
			}

			case 3L:
			{
				timeAdded = timeAdded3;
				break;
			}

			case 4L:
			{
				timeAdded = timeAdded4;
				break;
			}

			case 5L:
			{
				timeAdded = timeAdded5;
				break;
			}

			default:
			{
				break;
			}
		}

		if (GameFlowController.GetInstance().GetGameMode == GameFlowController.GameModeType.Timed)
		{
			TimedGameRules timedRules = (TimedGameRules)(puzzle.Rules);
			timedRules.GetInitialTime = timeAdded;
		}
	}
}
