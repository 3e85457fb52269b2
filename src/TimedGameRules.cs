using UnityEngine;

/// <summary>
/// Timed mode: the default rules against a clock. Clocks popped on the board add time, and the
/// game ends with TimeUp when the clock runs out.
/// </summary>
public class TimedGameRules : DefaultGameRules
{
	public float startingTime;
	public int timeToStartFlashing;

	private float extraTime;
	private float timeRemaining;
	private int clocksCollected;

	/// <summary>
	/// Seconds on the clock when a game starts; setting it gives the seconds a perk adds to the
	/// starting time.
	/// </summary>
	public float GetInitialTime
	{
		get { return startingTime + extraTime; }
		set { extraTime = value; }
	}

	public override void StartNewGame()
	{
		base.StartNewGame();
		timeRemaining = GetInitialTime;
		clocksCollected = 0;
		puzzle.Score.ShowTimeModeHud(true);
		puzzle.Score.SetTime(timeRemaining, true, timeToStartFlashing);
	}

	protected override void Update()
	{
		base.Update();
		if (puzzle && puzzle.GameInProgress && timeRemaining > 0.0f && !DetectGameOver())
		{
			timeRemaining = Mathf.Max(timeRemaining - Time.deltaTime, 0.0f);
			puzzle.Score.SetTime(timeRemaining, true, timeToStartFlashing);
			if (timeRemaining == 0.0f)
			{
				TimeUp();
			}
		}
	}

	private void TimeUp()
	{
		puzzle.Score.ShowTimeUpText();
		ForceGameOver(FailStateNames.TimeUp);
		// The turn ends now rather than when the falling piece lands.
		puzzle.TurnAdvance();
	}

	public override void AddTime(float time)
	{
		timeRemaining += time;
		puzzle.Score.IncrementNumberClocks(++clocksCollected);
	}

	public override float TimeRemaining()
	{
		return timeRemaining;
	}
}
