using UnityEngine;

/// <summary>
/// Skull countdown loaded on a blob (skull mode). The rules tick it once a turn; at zero it
/// detonates and the game ends with CountdownExpired. Popping its blob first scores it as a skull.
/// </summary>
public class CountdownPower : SpecialPower
{
	public int startingCountdown;
	public int worth;

	private int countdownTime;

	public int CountdownTime
	{
		get { return countdownTime; }
	}

	void Awake()
	{
		countdownTime = startingCountdown;
	}

	public void Countdown(Puzzle puzzle)
	{
		--countdownTime;
	}

	/// <summary>
	/// Ends the game once the countdown has run out; returns whether it did.
	/// </summary>
	public bool Detonate(Puzzle puzzle)
	{
		if (countdownTime > 0)
		{
			return false;
		}
		puzzle.Rules.ForceGameOver(FailStateNames.CountdownExpired);
		return true;
	}

	// A tap does not pop it; only a chain through its blob does, as with the other specials.
	public override void Activate(Puzzle puzzle, int row, int column)
	{
	}

	public override void Explode(Puzzle puzzle, int row, int column)
	{
		puzzle.Rules.AddSpecial(worth, transform);
		if (AttachToBaseFX != null)
		{
			Destroy(AttachToBaseFX);
		}
		Destroy(gameObject);
	}
}
