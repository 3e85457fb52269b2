using UnityEngine;

/// <summary>
/// Star countdown loaded on a blob (quickplay). It counts down one each turn and is gone at zero;
/// popping its blob before then earns a star, worth startingMushroomWorth times the stars earned.
/// </summary>
public class BonusCountdownPower : SpecialPower
{
	public int startingCountdown;

	private int countdownTime;
	private Puzzle puzzle;

	public int CountdownTime
	{
		get { return countdownTime; }
	}

	void Start()
	{
		puzzle = Puzzle.GetPuzzle();
		puzzle.RegisterTurnCompleteCallback(Tick);
	}

	void OnDestroy()
	{
		if (puzzle)
		{
			puzzle.UnregisterTurnCompleteCallback(Tick);
		}
	}

	public override void Loaded(BoardObject newParent)
	{
		countdownTime = startingCountdown;
		QuickPlayGameRules quickplay = Puzzle.GetPuzzle().Rules as QuickPlayGameRules;
		if (quickplay)
		{
			countdownTime += quickplay.GetExtraBonusTime;
		}
	}

	private void Tick(Puzzle puzzle)
	{
		if (--countdownTime <= 0)
		{
			Remove();
		}
	}

	// A tap does not pop it; only a chain through its blob does, as with the other specials.
	public override void Activate(Puzzle puzzle, int row, int column)
	{
	}

	public override void Explode(Puzzle puzzle, int row, int column)
	{
		LimitedMovesGameRules rules = (LimitedMovesGameRules)puzzle.Rules;
		rules.IncrementNumberMushrooms();
		puzzle.Score.AddScore(rules.startingMushroomWorth * rules.GetNumMushrooms(), transform, ScoreController.ScoreType.Countdown, 0, false);
		Remove();
	}

	private void Remove()
	{
		if (AttachToBaseFX != null)
		{
			Destroy(AttachToBaseFX);
		}
		Destroy(gameObject);
	}
}
