/*
 * Fungus-mode game rules built on the default rules: the board is not reset, fruit gain an
 * auto-explode power before spawning, and a mushroom count kept here is pushed to the score HUD on
 * each increment. StartNewGame clears the count and may raise the drop speed; SaveHighScore stores
 * all-time, per-term and mushroom stats, then logs a rounded score to analytics and saves the raw
 * score to the platform leaderboard.
 */
using UnityEngine;

public class FungusGameRules : DefaultGameRules {
	// adjust the number of times the drop speed should be increased.
	public float startingDropSpeedIncrease;
	
	int numMushroomsPopped;
	public int startingMushroomWorth;

	/* Setup the unique elements of the game rules.
	 */
	public override void StartNewGame()
	{
		// Pass to base.
		base.StartNewGame();
		
		// A zero or negative setting leaves DropSpeedFactor as it was.
		if (this.startingDropSpeedIncrease > 0.0f) {
			PuzzleController.DropSpeedFactor = this.startingDropSpeedIncrease;
		}

		this.PuzzleController.Score.ShowFungusModeHud (true);
		numMushroomsPopped = 0;
		// Passes the running total rather than a delta; here that total is zero.
		this.PuzzleController.Score.AddMushroomCount (numMushroomsPopped);
	}

	/* In fungus mode we never reset the board, since we play until death.
	 */
	public override bool ResetBoard()
	{
		return false;
	}
    
    public override int GetStartingEnvironmentIndex() 
    {
        return 1;
    }

	public void IncrementNumberMushrooms() {
		numMushroomsPopped++;
		PuzzleController.Score.AddMushroomCount(numMushroomsPopped);
	}

	public int GetNumMushrooms() {
		return numMushroomsPopped;
	}

	public override GameObject FruitPreSpawn(GameObject obj)
	{
		// Add the AutoExplode script to the gameobject.
		if (obj.tag == "Fruit")
		{
			FruitAutoExplodePower powerScript = obj.GetComponentInChildren<FruitAutoExplodePower>();
			// Searches children as well, so a fruit that already carries the power is not given a
			// second copy.
			if (powerScript == null) {
				obj.AddComponent<FruitAutoExplodePower>();
			}
		}
		return obj;
	}
    
	/* Show the final high score.
     * For fungus mode, we also need to show the number of fungus collected.
	 */
	public override void ShowFinalResults() {
		this.PuzzleController.Score.ShowFinalResults(Localization.instance.Get("BestChainFormat"), this.PuzzleController.Score.Combo, Localization.instance.Get("Fungus"), StatNames.RecentHighScoreFungus);
    }

	public override long GetHighScore() {
		return Statistics.GetInstance().GetLong(StatNames.HighScoreFungus);
	}

	public override long GetWeeklyHighScore() {
		return Statistics.GetInstance().GetLong(StatNames.RecentHighScoreFungus);
	}
	
	public override void GameOver(FailStateNames failstate) {
		base.GameOver(failstate);
	}
	
    public override void SaveHighScore(long score)
    {
		Statistics.GetInstance().RecordHighest(StatNames.HighScoreFungus, score);
		Statistics.GetInstance().Record(StatNames.LastMushrooms, numMushroomsPopped);
		Statistics.GetInstance().RecordHighest(StatNames.HighMushrooms, numMushroomsPopped);
		// The per-term record is replaced when the stored one predates the current leaderboard
		// term or the new score beats it, so even a low score becomes the term best on the first
		// game of a new term.
		if (Statistics.GetInstance().GetLong(StatNames.RecentHighScoreFungusTimestamp) < LeaderboardManager.CurrentTermStart() 
			|| Statistics.GetInstance().GetLong(StatNames.RecentHighScoreFungus) < score) {
			Statistics.GetInstance().Record(StatNames.RecentHighScoreFungus, score);
			Statistics.GetInstance().Record(StatNames.RecentHighScoreFungusTimestamp, Utils.TimeSinceEpoch());
		}
		
		// Log round score.
		long roundedScore;
		// Rounds down to a coarse bucket for analytics: 1,234,567 uses a step of 1,000,000 and
		// gives 1,000,000; 54,321 gives 50,000; 999 gives 0.
		if (score > 10000000) 
		{
			roundedScore = score - score % 1000000;
		}
		else if (score > 1000000) 
		{
			roundedScore = score - score % 1000000;
		}
		else if (score > 100000) 
		{
			roundedScore = score - score % 100000;
		}
		else if (score > 10000) 
		{	
			roundedScore = score - score % 10000;
		}
		else 
		{
			roundedScore = score - score % 1000;
		}
		
		Analytics.LogEventWithValue(Analytics.Event.ScoreFungus, roundedScore);
		ExternalInterface.Instance.SaveScoreToPlatformLeaderboard(score, GameFlowController.GameModeType.Fungus);
	}

	public override void SaveCumulativeScore(long score) {
		Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreFungus, score);
		Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreAny, score);
    }

    public override void IncrementGamesPlayed()
    {
        // Record the stat that you played another Fungus game.
        Statistics.GetInstance().RecordAdditive(StatNames.FungusGamesPlayed, 1L);
        Statistics.GetInstance().RecordAdditive(StatNames.TotalGamesPlayed, 1L);
        // Freeze-drop games are counted in addition to the two totals above.
        if (this.GetSpecialMode(SpecialMode.FreezeDrop))
        {
            Statistics.GetInstance().RecordAdditive(StatNames.FreezeDropGamesPlayed, 1L);
        }
    }

    public override void BeatGame() {
        Statistics.GetInstance().RecordAdditive(StatNames.BeatFungusMode, 1L);
    }
}
