/*
 * Survival (skull) mode rules built on DefaultGameRules. The board is never reset. Each collected
 * skull adds a growing score that is capped at maxSkullWorth. After every turn, all pieces tagged
 * "Countdown" tick down unless a coconut emergency is active, and any piece that detonates ends
 * the game. Urgency is forced to VeryHigh once the lowest countdown falls under
 * skullCountToShowWarning. At the end, skull counts and scores are written to Statistics, the
 * weekly record, the platform leaderboard and analytics.
 */
using UnityEngine;

public class SurvivalGameRules : DefaultGameRules
{
    public int numberOfTurnsToLevel;
    /// <summary>
    /// Upper bound on the score a single skull can add.
    /// </summary>
    public int maxSkullWorth;
    /// <summary>
    /// Warning threshold compared against CountdownWarningController.GetMostDeadly.
    /// </summary>
    public int skullCountToShowWarning;

    /// <summary>
    /// Skulls collected this game, reset in StartNewGame.
    /// </summary>
    int skullNumber;
    /// <summary>
    /// Running per-skull score that grows with each skull and is reset in StartNewGame.
    /// </summary>
    int inflatedScorePerSkull = 0;

    /// <summary>
    /// Time before which the countdown warning cannot raise urgency.
    /// </summary>
    float timer;

    CountdownWarningController countdownController;

    public override bool ResetBoard()
    {
        return false;
    }

    public override void StartNewGame()
    {
        base.StartNewGame();
        PuzzleController.Score.ResetTime();
        PuzzleController.Score.TallySkulls();
        PuzzleController.Score.ShowSkullModeHud(true);
        skullNumber = 0;
        inflatedScorePerSkull = 0;
    }

    /// <summary>
    /// Fetches the controller lazily on the first call and starts a 2-second grace period from that
    /// moment. After the grace period, a countdown below the threshold overrides the base urgency
    /// with VeryHigh.
    /// </summary>
    protected override UrgencyLevel CalculateUrgency()
    {
        if (countdownController == null)
        {
            countdownController = GetComponent<CountdownWarningController>();
            timer = Time.time + 2.0f;
        }

        UrgencyLevel newUrgency = base.CalculateUrgency();

        if(countdownController.GetMostDeadly < skullCountToShowWarning && timer < Time.time)
            newUrgency = UrgencyLevel.VeryHigh;

        return newUrgency;
    }

    /// <summary>
    /// The increment grows with the skull number. With worth 10 and maxSkullWorth 100, skulls 1–4
    /// add 10, 30, 60 and 100, and every later skull stays at the cap of 100.
    /// </summary>
    public override void AddSpecial(int worth, Transform blob)
    {
        skullNumber++;
        inflatedScorePerSkull += skullNumber * worth;
        inflatedScorePerSkull = Mathf.Min(inflatedScorePerSkull, maxSkullWorth);
        
        PuzzleController.Score.AddScore(inflatedScorePerSkull, blob, ScoreController.ScoreType.Countdown, 0, false);
        PuzzleController.Score.AddSkull(skullNumber);

        Statistics.GetInstance().RecordAdditive(StatNames.NumberSkullsCollected, 1);
    }
    
    public override bool CheckCoconutEmergency()
    {
        // Just after a bomb spawns, any countdown piece showing 1 counts as an emergency. A board
        // already in emergency skips this check and goes straight to the base check.
        if (puzzle.Spawner.LastPieceWasBomb && !IsCoconutEmergency())
        {
            GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag("Countdown");
            for (int i = 0; i < objectsWithTag.Length; i++)
            {
                CountdownPower piece = objectsWithTag[i].GetComponentInChildren<CountdownPower>();
                if (piece && piece.CountdownTime == 1)
                    return true;
            }
        }
        return base.CheckCoconutEmergency();
    }

    public override void TurnComplete()
    {
        base.TurnComplete();
        // Countdowns advance after the base turn logic and are frozen while a coconut emergency is
        // active.
        if (!IsCoconutEmergency())
        {
            GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag("Countdown");
            for (int i = 0; i < objectsWithTag.Length; i++)
            {
                CountdownPower piece = objectsWithTag[i].GetComponentInChildren<CountdownPower>();
                if (piece != null)
                    piece.Countdown(puzzle);
            }
        }
    }

    public override bool DetectGameOver()
    {
        bool completed = base.DetectGameOver();
        if (!completed)
        {
            // Detonation is checked only when the base rules have not already ended the game. The
            // |= runs Detonate on every countdown piece even after one returns true.
            GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag("Countdown");
            for (int i = 0; i < objectsWithTag.Length; i++)
            {
                CountdownPower piece = objectsWithTag[i].GetComponentInChildren<CountdownPower>();
                if (piece != null)
                    completed |= piece.Detonate(puzzle);
            }
            // The game-over text is shown here only for a detonation loss, not for a loss detected
            // by the base rules.
            if (completed)
            {
                PuzzleController.scoreController.ShowGameOverText();
            }
        }
        return completed;
    }

    public override void ShowFinalResults()
    {
        // Records a new skull best only when this game's count beats the stored value.
        if (skullNumber > Statistics.GetInstance().GetLong(StatNames.HighCountdownSkulls))
        {
            Statistics.GetInstance().RecordHighest(StatNames.HighCountdownSkulls, skullNumber);
        }

        Statistics.GetInstance().RecordAdditive(StatNames.CumulativeCountdownSkulls, skullNumber);

        PuzzleController.Score.ShowFinalResults(Localization.instance.Get("SmashedSkullsFormat"), skullNumber, Localization.instance.Get("Skull"), StatNames.RecentHighScoreCountdown);
        Statistics.GetInstance().Record(StatNames.LastSkulls, skullNumber);
        
        Analytics.LogEventWithValue(Analytics.Event.SkullsPerGame, skullNumber);
    }

    public override long GetHighScore()
    {
        return Statistics.GetInstance().GetLong(StatNames.HighScoreCountdown);
    }

    public override long GetWeeklyHighScore()
    {
        return Statistics.GetInstance().GetLong(StatNames.RecentHighScoreCountdown);
    }

    public override void SaveHighScore(long score)
    {
        Statistics.GetInstance().RecordHighest(StatNames.HighScoreCountdown, score);
        // RecordHighest keeps the all-time best. The weekly value is replaced when its timestamp
        // is older than the current leaderboard term, even if the new score is lower, or when the
        // new score is higher.
        if (Statistics.GetInstance().GetLong(StatNames.RecentHighScoreCountdownTimestamp) < LeaderboardManager.CurrentTermStart() || Statistics.GetInstance().GetLong(StatNames.RecentHighScoreCountdown) < score)
        {
            Statistics.GetInstance().Record(StatNames.RecentHighScoreCountdown, score);
            Statistics.GetInstance().Record(StatNames.RecentHighScoreCountdownTimestamp, Utils.TimeSinceEpoch());
        }
        ExternalInterface.Instance.SaveScoreToPlatformLeaderboard(score, GameFlowController.GameModeType.Survival);
    }

    public override void SaveCumulativeScore(long score)
    {
        Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreSurvival, score);
        Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreAny, score);

        
        
        // Rounds the score down before logging so analytics sees buckets. For example, 12,345,678
        // becomes 12,000,000, 345,678 becomes 300,000, and 4,321 becomes 4,000.
        long toRecord;
        if (score > 10000000)
        {
            toRecord = score - (score % 1000000);
        }
        else if (score > 1000000)
        {
            toRecord = score - (score % 1000000);
        }
        else if (score > 100000)
        {
            toRecord = score - (score % 100000);
        }
        else if (score > 10000)
        {
            toRecord = score - (score % 10000);
        }
        else
        {
            toRecord = score - (score % 1000);
        }
        
        
        Analytics.LogEventWithValue(Analytics.Event.ScoreSkull, toRecord);
    }

    public override void IncrementGamesPlayed()
    {
        Statistics.GetInstance().RecordAdditive(StatNames.SurvivalGamesPlayed, 1);
        Statistics.GetInstance().RecordAdditive(StatNames.TotalGamesPlayed, 1);
        // Freeze-drop games are counted in addition to the normal counters, not instead of them.
        if (GetSpecialMode(SpecialMode.FreezeDrop))
        {
            Statistics.GetInstance().RecordAdditive(StatNames.FreezeDropGamesPlayed, 1);
        }
    }

    public override int GetStartingEnvironmentIndex()
    {
        return 1;
    }

    public override void BeatGame()
    {
        // Only the first win is recorded, so this stat stays at 1.
        if (Statistics.GetInstance().GetLong(StatNames.BeatSkullMode) == 0)
        {
            Statistics.GetInstance().RecordAdditive(StatNames.BeatSkullMode, 1);
        }
    }
}
