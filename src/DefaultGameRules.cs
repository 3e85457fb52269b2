using UnityEngine;

/// <summary>
/// Rules of the stacking modes. A game runs in levels of levelUpTurns turns (each further level
/// levelUpTurnsIncrease more; 0 turns means no levels), and reaching maxLevelToWin wins it. Every
/// turnsPerStackChange turns (0 for never) the line spawner pushes a new line in from the bottom,
/// and the game is lost when that fills the top row. Scores and games played are saved under the
/// stat names of the mode being played: HighScore, RecentHighScore and its Timestamp carry the
/// mode's name (none for Normal), CumulativeScore and GamesPlayed always do.
/// </summary>
public class DefaultGameRules : GameRules
{
	public int levelUpTurns;
	public int levelUpTurnsIncrease;
	public int turnsPerStackChange;
	public int stackChangeWarningTurns;
	public int startingLines;
	// Free rows left above the stack at which the music turns urgent.
	public int urgentRows;
	public LineSpawner Spawner;

	protected int currentLevelUpTurns;
	protected int turnsSinceLastLevelUp;

	private int turnsSinceStackChange;
	private bool stackChanged;
	private bool coconutEmergency;
	private UrgencyLevel urgency;

	public override void StartNewGame()
	{
		base.StartNewGame();
		currentLevelUpTurns = levelUpTurns;
		turnsSinceLastLevelUp = 0;
		turnsSinceStackChange = 0;
		stackChanged = false;
		coconutEmergency = false;
		urgency = UrgencyLevel.Normal;
		puzzle.Score.ShowEasyModeHud(GameFlowController.GetInstance().GetGameMode == GameFlowController.GameModeType.Easy);
		FillBoard();
		foreach (BlobInjector injector in GetComponents<BlobInjector>())
		{
			injector.StartGame(puzzle);
		}
		// The tutorial's games measure the device's frame rate; the tutorial sets the quality from
		// it once they end.
		if (GameFlowController.GetInstance().GetGameMode == GameFlowController.GameModeType.Tutorial)
		{
			QualityControlManager.GetInstance().StartSampling();
		}
	}

	private void FillBoard()
	{
		for (int i = 0; i < startingLines; ++i)
		{
			puzzle.SpawnNewLine();
		}
	}

	/// <summary>
	/// Whether a new level clears the board and deals the starting lines again.
	/// </summary>
	public virtual bool ResetBoard()
	{
		return true;
	}

	public virtual void BeatGame()
	{
	}

	public override void TurnComplete()
	{
		base.TurnComplete();
		stackChanged = false;
		++turnsSinceStackChange;
		if (currentLevelUpTurns > 0)
		{
			if (++turnsSinceLastLevelUp >= currentLevelUpTurns)
			{
				LevelUp();
			}
			CalculateLevelBar();
		}
	}

	private void LevelUp()
	{
		turnsSinceLastLevelUp = 0;
		currentLevelUpTurns += levelUpTurnsIncrease;
		puzzle.Level = puzzle.Level + 1;
		ScoreController score = puzzle.Score;
		if (puzzle.Level >= maxLevelToWin)
		{
			BeatGame();
			score.ShowMaxedLevelText();
			bool tutorial = GameFlowController.GetInstance().GetGameMode == GameFlowController.GameModeType.Tutorial;
			ForceGameOver(tutorial ? FailStateNames.TutorialWon : FailStateNames.MaxLevelReached);
			return;
		}

		if (puzzle.Level == maxLevelToWin - 1)
		{
			score.LastWaveBigText();
		}
		else
		{
			score.LevelUpBigText();
		}

		if (ResetBoard())
		{
			puzzle.DestroyBoard();
			turnsSinceStackChange = 0;
			FillBoard();
		}
	}

	protected virtual void CalculateLevelBar()
	{
		puzzle.Score.AdjustLevelSlider((float)turnsSinceLastLevelUp / currentLevelUpTurns);
	}

	public override bool WarnStackChange()
	{
		return turnsPerStackChange > 0 && turnsSinceStackChange >= turnsPerStackChange - stackChangeWarningTurns;
	}

	public override bool TimeToChangeStack()
	{
		return turnsPerStackChange > 0 && turnsSinceStackChange >= turnsPerStackChange && !coconutEmergency;
	}

	public override bool ChangeStack()
	{
		turnsSinceStackChange = 0;
		SpawnNewLine();
		stackChanged = true;
		return true;
	}

	public override void SpawnNewLine()
	{
		Spawner.SpawnNewLine(puzzle);
	}

	/// <summary>
	/// A line that pushed the stack into the top row loses the game; a fruit landing there does
	/// not.
	/// </summary>
	public override bool DetectGameOver()
	{
		if (stackChanged && puzzle.StackFull())
		{
			ForceGameOver(FailStateNames.BlobsOverflow);
		}
		return base.DetectGameOver();
	}

	public override bool IsCoconutEmergency()
	{
		return coconutEmergency;
	}

	/// <summary>
	/// A bomb has just spawned and the coming new line would overflow the stack. During the
	/// emergency the bomb falls at coconutEmergencySpeedFactor, goes off as it lands, and the
	/// stack waits.
	/// </summary>
	public override bool CheckCoconutEmergency()
	{
		return puzzle.Spawner.LastPieceWasBomb && WarnStackChange() && HighestRow() >= puzzle.RowCount - 2;
	}

	protected virtual UrgencyLevel CalculateUrgency()
	{
		int highest = HighestRow();
		if (highest >= puzzle.RowCount - 2 && WarnStackChange())
		{
			return UrgencyLevel.VeryHigh;
		}
		return highest >= puzzle.RowCount - 1 - urgentRows ? UrgencyLevel.High : UrgencyLevel.Normal;
	}

	private int HighestRow()
	{
		int highest = -1;
		for (int col = 0; col < puzzle.columnCount; ++col)
		{
			highest = Mathf.Max(highest, puzzle.GetHighestOccupiedRow(col));
		}
		return highest;
	}

	protected virtual void Update()
	{
		if (!puzzle || !puzzle.GameInProgress)
		{
			return;
		}

		// The emergency lasts until a piece that is not a bomb spawns.
		if (!puzzle.Spawner.LastPieceWasBomb)
		{
			coconutEmergency = false;
		}
		else if (!coconutEmergency)
		{
			coconutEmergency = CheckCoconutEmergency();
		}

		UrgencyLevel level = CalculateUrgency();
		if (level != urgency)
		{
			urgency = level;
			SegmentedMusicPlayer.GetInstance().SetUrgency(level == UrgencyLevel.Normal ? SegmentedMusicPlayer.Urgency.Normal : SegmentedMusicPlayer.Urgency.Urgent);
			puzzle.Score.ShowColumnWarning(level == UrgencyLevel.VeryHigh);
		}
	}

	/// <summary>
	/// A tutorial game completes its phase when won and is replayed otherwise; any other game
	/// saves its results and goes on to the game-over screen.
	/// </summary>
	public override void GameOver(FailStateNames failstate)
	{
		GameFlowController flow = GameFlowController.GetInstance();
		if (flow.GetGameMode == GameFlowController.GameModeType.Tutorial)
		{
			gameOverState = true;
			if (failstate == FailStateNames.TutorialWon)
			{
				flow.TutorialPhaseComplete();
			}
			else
			{
				flow.RestartGame();
			}
			return;
		}

		base.GameOver(failstate);
		// The stats just saved complete missions now, so the missions screen can follow.
		MissionManager.GetInstance().CheckForCompletion();
		flow.GameOver();
	}

	// The stat named by format, where {0} is the mode's name (empty for Normal) and {1} its name.
	private StatNames ModeStat(string format)
	{
		GameFlowController.GameModeType mode = GameFlowController.GetInstance().GetGameMode;
		string suffix = mode == GameFlowController.GameModeType.Normal ? string.Empty : mode.ToString();
		return (StatNames)System.Enum.Parse(typeof(StatNames), string.Format(format, suffix, mode));
	}

	public override void ShowFinalResults()
	{
		string mode = GameFlowController.GetInstance().GetGameMode.ToString();
		puzzle.Score.ShowFinalResults(Localization.instance.Get("BestChainFormat"), puzzle.Score.Combo, Localization.instance.Get(mode), ModeStat("RecentHighScore{0}"));
	}

	public override long GetHighScore()
	{
		return Statistics.GetInstance().GetLong(ModeStat("HighScore{0}"));
	}

	public override long GetWeeklyHighScore()
	{
		return Statistics.GetInstance().GetLong(ModeStat("RecentHighScore{0}"));
	}

	public override void SaveHighScore(long score)
	{
		Statistics stats = Statistics.GetInstance();
		StatNames recent = ModeStat("RecentHighScore{0}");
		StatNames timestamp = ModeStat("RecentHighScore{0}Timestamp");
		stats.RecordHighest(ModeStat("HighScore{0}"), score);
		// The weekly best is replaced when it predates the current term, even by a lower score.
		if (stats.GetLong(timestamp) < LeaderboardManager.CurrentTermStart() || stats.GetLong(recent) < score)
		{
			stats.Record(recent, score);
			stats.Record(timestamp, Utils.TimeSinceEpoch());
		}
		ExternalInterface.Instance.SaveScoreToPlatformLeaderboard(score, GameFlowController.GetInstance().GetGameMode);
	}

	public override void SaveCumulativeScore(long score)
	{
		Statistics.GetInstance().RecordAdditive(ModeStat("CumulativeScore{1}"), score);
		Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreAny, score);
	}

	public override void IncrementGamesPlayed()
	{
		Statistics.GetInstance().RecordAdditive(ModeStat("{1}GamesPlayed"), 1);
		Statistics.GetInstance().RecordAdditive(StatNames.TotalGamesPlayed, 1);
		if (GetSpecialMode(SpecialMode.FreezeDrop))
		{
			Statistics.GetInstance().RecordAdditive(StatNames.FreezeDropGamesPlayed, 1);
		}
	}
}
