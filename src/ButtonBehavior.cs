using UnityEngine;

/// <summary>
/// Base of the in-game power-up buttons. A button is ready once the cooldown (SetCooldown: from
/// turnCooldown and the upgrade level) has passed in turns since it was last used, or since the
/// game began; a click on a ready button during a game spends one of the power-up's stock
/// (inventoryStat) and runs ButtonAction. With none left the button does nothing.
/// </summary>
public class ButtonBehavior : MonoBehaviour
{
	public int turnCooldown;
	// The power-up's stock, e.g. BombCount beside BombUpgrade.
	public TransactionalNames inventoryStat;

	protected Puzzle puzzle;
	// Turns counted since the button was last used.
	protected int lastTurn;

	private int cooldown;

	public virtual void Start()
	{
		puzzle = Puzzle.GetPuzzle();
		puzzle.RegisterNewGameCallback(NewGame);
		puzzle.RegisterGameOverCallback(GameOver);
		puzzle.RegisterTurnCompleteCallback(TurnsCompleted);
		lastTurn = 0;
		cooldown = SetCooldown();
	}

	void OnDestroy()
	{
		if (puzzle)
		{
			puzzle.UnregisterNewGameCallback(NewGame);
			puzzle.UnregisterGameOverCallback(GameOver);
			puzzle.UnregisterTurnCompleteCallback(TurnsCompleted);
		}
	}

	protected virtual int SetCooldown()
	{
		return turnCooldown;
	}

	public virtual void ButtonAction()
	{
	}

	public virtual void NewGame(Puzzle puzzle)
	{
		lastTurn = 0;
		cooldown = SetCooldown();
	}

	public virtual void GameOver(Puzzle puzzle)
	{
	}

	public virtual void TurnsCompleted(Puzzle puzzle)
	{
		++lastTurn;
	}

	// NGUI sends this on a tap.
	void OnClick()
	{
		Statistics stats = Statistics.GetInstance();
		if (puzzle.GameInProgress && lastTurn >= cooldown && stats.GetTransactional(inventoryStat) > 0)
		{
			stats.AddAnonymousPurchaseTransaction(inventoryStat, -1);
			// The count the button shows (ShowInventoryAmount) follows.
			SendMessage("ShowAmount", SendMessageOptions.DontRequireReceiver);
			lastTurn = 0;
			cooldown = SetCooldown();
			ButtonAction();
		}
	}
}
