using UnityEngine;

// This class is used to add to the initial bonus skull countdown for the 5 Promote Skulls perks
public class AddBonusCountdownPerk : MonoBehaviour
{
	public TransactionalNames stat;
	public int amountAdded1;
	public int amountAdded2;
	public int amountAdded3;
	public int amountAdded4;
	public int amountAdded5;

	private int amountAdded;

	// Use this for initialization
	void Start()
	{
		long statValue = Statistics.GetInstance().GetTransactional(stat);

		// A stat value of 1-5 selects the matching amount. Any other value, including 0, leaves
		// amountAdded at 0.
		switch (statValue)
		{
			case 1L:
			{
				amountAdded = amountAdded1;
				break;
			}

			case 2L:
			{
				amountAdded = amountAdded2;
				break;
			}

			case 3L:
			{
				amountAdded = amountAdded3;
				break;
			}

			case 4L:
			{
				amountAdded = amountAdded4;
				break;
			}

			case 5L:
			{
				amountAdded = amountAdded5;
				break;
			}

			default:
			{
				break;
			}
		}

		// Applies only in Quickplay. The cast throws InvalidCastException if the puzzle's rules
		// are not QuickPlayGameRules.
		if (GameFlowController.GetInstance().GetGameMode == GameFlowController.GameModeType.Quickplay)
		{
			QuickPlayGameRules quickplayRules = (QuickPlayGameRules)(Puzzle.GetPuzzle().Rules);
			quickplayRules.GetExtraBonusTime = amountAdded;
		}
	}
}
