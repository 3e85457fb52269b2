/*
 * Holds the per-game state and scoring rules for a puzzle round, with most gameplay hooks declared
 * virtual and given neutral defaults such as false, zero or nothing. StartNewGame resets the
 * counters and hides every mode HUD. CalculateScore turns each pop into points and drives the
 * shape-bonus streak, bonus popups, sounds and statistics. GameOver saves scores, compares them
 * with previous highs, adds rank XP and records per-mode stats. The puzzle reference must be set
 * through PuzzleController, and Start or StartNewGame must have fetched the audio director, before
 * scoring or game over can play sounds.
 */
using UnityEngine;

public class GameRules: MonoBehaviour 
{
#region Score
    public int  scoreChainIncrement; //starts out with this and increments by this up to max.
    /// <summary>
    /// The cap is applied after each increment: with increment 10 and max 30, a chain of 4 blobs
    /// scores 10+20+30+30 = 90.
    /// </summary>
    public int  scoreChainMax;
    
    public int  fruitChainIncrement; //starts out with this and increments by this up to max.
    /// <summary>
    /// Caps the fruit chain, which grows like the blob chain but is used only when the same pop
    /// also contains at least one blob.
    /// </summary>
    public int  fruitChainMax;
    /// <summary>
    /// A flat value per fruit, used instead of the fruit chain when a pop contains no blobs.
    /// </summary>
    public int  fruitOnlyChainValue;
    /// <summary>
    /// Full blob number k in a pop earns k times this value, so 3 full blobs at 5 add 5+10+15 = 30.
    /// </summary>
    public int  bonusForFullObjects;

    /// <summary>
    /// Added after the coconut-bomb multiplier and rounding, outside tutorial mode.
    /// </summary>
    public int  bombScoreIntial;
    public float bombScoreMultiplier;

    /// <summary>
    /// Added after the TNT multiplier and rounding.
    /// </summary>
    public int  TNTScoreInitial;
    public float TNTScoreMultiplier;

    public int  maxLevelToWin;

    //Added for bonus rounds
    public int    lucky7Score;
    public int    sixStringScore;
    public int    magicEightScore;
    public int    blackJackScore;

    /// <summary>
    /// The value shown in the next shape-bonus popup. It starts at 100 on each new game and climbs
    /// a fixed ladder in CalculateScore.
    /// </summary>
    protected int currentShapeBonus;
    /// <summary>
    /// Counts the shape bonuses earned this game. It selects the next step of the ladder and is
    /// sent to analytics at game over.
    /// </summary>
    protected int numShapeBonus;

    public GameObject bonusTextObject;
#endregion

    #region Modes
    /// <summary>
    /// Sets the size of specialModeStatus. Indexing by (int)mode requires the SpecialMode values to
    /// run from 0 to this count minus one.
    /// </summary>
    public static readonly int SpecialModeTypeCount = System.Enum.GetValues(typeof(SpecialMode)).Length;

    private bool[] specialModeStatus = new bool[SpecialModeTypeCount];
    #endregion

    protected Puzzle    puzzle;
    
    /// <summary>
    /// Set by ForceGameOver and returned by the base DetectGameOver; cleared on each new game.
    /// </summary>
    private bool        forceGameOver;
    private int         turnsSinceStart;
    private FailStateNames gameOverCause = FailStateNames.NotDetermined;

    /// <summary>
    /// Multiplies the values displayed in the Lucky7, SixString, Magic8 and Blackjack popups.
    /// </summary>
    protected float     chainBonusMult = 1.0f;
    
    private int freezeTime = 0;

    private bool isHighScore;
    private bool isWeeklyHigh;

#region Sounds
    public  AudioClip shapeBonusSFX;
    public  AudioClip gameOverSFX;
    public  AudioClip lucky7SFX;
    public  AudioClip sixStringSFX;
    public  AudioClip blackJackSFX;
    public  AudioClip magic8SFX;

    protected AudioDirector audioDirector;
#endregion

    /// <summary>
    /// Set true in GameOver and cleared in StartNewGame.
    /// </summary>
    protected bool      gameOverState;

    public bool GameOverState
    {
        get { return gameOverState; }
    }

    public bool IsHighScore
    {
        get { return isHighScore; }
    }

    public bool IsWeeklyHigh
    {
        get { return isWeeklyHigh; }
    }

    private static readonly int BONUS_SOUND_PRIORITY = 100;

    /// <summary>
    /// Counts consecutive pops that earned a shape bonus; any other pop resets it to zero.
    /// </summary>
    private int     numberOfShapeBonusesInARow;

    public  float   coconutEmergencySpeedFactor;

    public virtual void Start()
    {
        audioDirector   = AudioDirector.GetDirector();
    }

    public float ChainBonus
    {
        get { return chainBonusMult; }
        set { chainBonusMult = value; }
    }

    public Puzzle PuzzleController
    {
        get { return puzzle; }
        set { puzzle = value; }
    }

    public int TurnsSinceStart
    {
        get { return turnsSinceStart; }
    }

    public FailStateNames FailStateCause
    {
        get { return gameOverCause; }
        set { gameOverCause = value; }
    }

    public float BombScoreMultiplier
    {
        get { return bombScoreMultiplier; }
        set { bombScoreMultiplier = value; }
    }

    public virtual int FreezeTime
    {
        get { return freezeTime; }
        set { freezeTime = value; }
    }

    /// <summary>
    /// Resets the per-game counters and hides all four mode HUDs. The puzzle must already be set,
    /// because the HUDs are reached through its score controller.
    /// </summary>
    public virtual void StartNewGame()
    {
        // Needed for sound
        audioDirector       = AudioDirector.GetDirector();
        gameOverState       = false;
        
        forceGameOver       = false;
        turnsSinceStart     = 0;
        
        currentShapeBonus   = 100;

        numShapeBonus       = 0;

        numberOfShapeBonusesInARow = 0;

        isHighScore = false;
        isWeeklyHigh = false;

        puzzle.Score.ShowEasyModeHud(false);
        puzzle.Score.ShowNormalModeHud(false);
        puzzle.Score.ShowTimeModeHud(false);
        puzzle.Score.ShowSkullModeHud(false);
    }

    public virtual bool DetectGameOver()
    {
        return forceGameOver;
    }

    public virtual bool WarnStackChange()
    {
        return false;   
    }

    public virtual bool TimeToChangeStack()
    {
        return false;   
    }

    public virtual bool IsCoconutEmergency()
    {
        return false;
    }

    public virtual bool CheckCoconutEmergency()
    {
        return false;
    }

    /// <summary>
    /// The base version only counts turns, which TurnsSinceStart exposes.
    /// </summary>
    public virtual void TurnComplete()
    {
        turnsSinceStart++;
    }
    
    public virtual bool ChangeStack()
    {
        return false;
    }

    public virtual void SpawnNewLine()
    {
    }

    public virtual void PoppedBlob(BoardObject.BoardColor color)
    {
    }

    public virtual void AddTime(float time)
    {
    }

    public virtual float TimeRemaining()
    {
        return 0.0f;
    }

    /// <summary>
    /// Records the cause and makes the base DetectGameOver return true until the next StartNewGame.
    /// </summary>
    public virtual void ForceGameOver(FailStateNames gameOver)
    {
        gameOverCause = gameOver;
        forceGameOver = true;
    }

    /// <summary>
    /// Displays numShapeBonus, the count of shape bonuses so far, on the score HUD.
    /// </summary>
    public virtual void SetShapeBonus(int shapeBonus)
    {
        PuzzleController.Score.ShowShapeCount(numShapeBonus);
    }

    /// <summary>
    /// Builds the score for one pop from the blob counts, fruit count and bomb type, then checks
    /// for a bonus shape. Points come from a capped blob chain, a growing full-blob bonus, and
    /// either a capped fruit chain (when blobs were popped too) or a flat per-fruit value. Bomb
    /// multipliers are applied last. Bonus shapes only trigger popups, sounds and statistics; their
    /// displayed values are not added to the returned score.
    /// </summary>
    public virtual int CalculateScore(int emptyBlobCount, int fullBlobCount, int fruitCount, SpecialBombType bombType)
    {
        int totalBlobCount  = emptyBlobCount + fullBlobCount;
        int score           = 0;
        int chainBonus      = scoreChainIncrement;

        //Add in blob chain bonus
        for (int i = 0; i < totalBlobCount; i++)
        {
            score += chainBonus;
            chainBonus = Mathf.Min(chainBonus + scoreChainIncrement, scoreChainMax);
        }

        //Add in bonus for full objects
        for (int i = 0; i < fullBlobCount; i++)
        {
            score += bonusForFullObjects * (i + 1);
        }

        //Add in fruit chain bonus
        if (totalBlobCount > 0)
        {
            // The fruit chain restarts from its own increment: with increment 5, max 15 and 4
            // fruit it adds 5+10+15+15 = 45.
            chainBonus = fruitChainIncrement;
            for (int i = 0; i < fruitCount; i++)
            {
                score += chainBonus;
                chainBonus = Mathf.Min(chainBonus + fruitChainIncrement, fruitChainMax);
            }
        }
        else
        {
            score += fruitOnlyChainValue * fruitCount;
        }

        int totalPopped = totalBlobCount + fruitCount;

        // The longest-chain statistic only counts pops made without a bomb.
        if (bombType == SpecialBombType.None)
        {
            Statistics.GetInstance().RecordHighest(StatNames.HighestNumberInChain, totalPopped);
        }
        
        //Adjust score if this is a coconut bomb
        if (bombType == SpecialBombType.CoconutBomb && GameFlowController.GetInstance().GetGameMode != GameFlowController.GameModeType.Tutorial)
        {
            // In tutorial mode a coconut bomb skips this block and keeps the plain chain score.
            score = (int)(score * bombScoreMultiplier); // Keep your scores multiplied by requested amount from design
            // Rounds up to the next multiple of 25. A score of 110 gives (25 - 10) % 25 = 15 and
            // becomes 125, while 100 gives 0 and stays 100.
            score += (25 - (score % 25)) % 25; //Round up to 25
            score += bombScoreIntial;
        }
        else if (bombType == SpecialBombType.TNT)
        {
            score = (int)(score * TNTScoreMultiplier); // Keep your scores multiplied by requested amount from design
            score += (25 - (score % 25)) % 25; //Round up to 25
            score += TNTScoreInitial;
        }

        // A shape bonus needs exactly 4 blobs and no fruit. The else-if chain lets one pop earn at
        // most one bonus type.
        if (totalBlobCount == 4 && fruitCount == 0)
        {
            if (bonusTextObject != null)
            {
                GameObject textBounce = NGUITools.AddChild(puzzle.scoreController.centerParent, bonusTextObject);
                textBounce.transform.localPosition += new Vector3(0,90,0);
            
                SpawnScoreAfterSeconds textShapeBonus = textBounce.GetComponentInChildren<SpawnScoreAfterSeconds>();
                textShapeBonus.SetTextOfThis("ShapeBonus");
                // The popup shows the value before it is advanced below, so the first shape bonus
                // of a game shows 100.
                textShapeBonus.SetScoreToShow(currentShapeBonus);
                textShapeBonus.SetParent(puzzle.scoreController.centerParent);
                textShapeBonus.SetColor(new Color32(255, 220, 0, 255));
            }
            
            numShapeBonus++;
            
            // The ladder for the next bonus is 250, 500, 1250 and 2500. It then adds 2500 up to
            // 10000 by the 7th and 5000 up to 20000 by the 9th. Next come 30000, 50000, 100000 and
            // 250000, then doubling to 1000000 by the 15th, and 1000000 for every later one.
            switch (numShapeBonus)
            {
                case 1:
                    currentShapeBonus = 250;
                    break;
                case 2:
                    currentShapeBonus = 500;
                    break;
                case 3:
                    currentShapeBonus = 1250;
                    break;
                case 4:
                    currentShapeBonus = 2500;
                    break;
                case 5:
                case 6:
                case 7:
                    currentShapeBonus += 2500;
                    break;
                case 8:
                case 9:
                    currentShapeBonus += 5000;
                    break;
                case 10:
                    currentShapeBonus = 30000;
                    break;
                case 11:
                    currentShapeBonus = 50000;
                    break;
                case 12:
                    currentShapeBonus = 100000;
                    break;
                case 13:
                    currentShapeBonus = 250000;
                    break;
                case 14:
                case 15:
                    currentShapeBonus *= 2;
                    break;
                default:
                    currentShapeBonus = 1000000;
                    break;
            }

            SetShapeBonus(currentShapeBonus);
            Statistics.GetInstance().RecordHighest(StatNames.HighShapeBonus, numShapeBonus);
            audioDirector.PlayOneShotWithPriority(shapeBonusSFX, 1f, true, BONUS_SOUND_PRIORITY);
            
            // Only shape bonuses extend the streak; every other outcome below sets it back to
            // zero.
            ++numberOfShapeBonusesInARow;
            
            Statistics.GetInstance().RecordHighest(StatNames.ShapeBonusesInRow, numberOfShapeBonusesInARow);
            Statistics.GetInstance().RecordAdditive(StatNames.NumberShapeBonuses, 1);
            Statistics.GetInstance().Record(StatNames.LastShapeBonus, numShapeBonus);
        } // Check for other types of bonus shape bonuses
        else if (fruitCount == 7 && totalBlobCount == 0)
        {
            // Increment Lucky 7's
            Statistics.GetInstance().RecordAdditive(StatNames.Lucky7, 1);
           
            // Reset number of Shape bonuses in sequence
            numberOfShapeBonusesInARow = 0;

            // Bonus text object
            if (bonusTextObject != null)
            {
                // Lucky7 is 7 fruit with no blobs. Its popup shows lucky7Score times
                // chainBonusMult for display only.
                GameObject textBounce = NGUITools.AddChild(puzzle.scoreController.centerParent, bonusTextObject);
                textBounce.transform.localPosition += new Vector3(0,100,0);

                SpawnScoreAfterSeconds textShapeBonus = textBounce.GetComponentInChildren<SpawnScoreAfterSeconds>();
                textShapeBonus.SetTextOfThis("Lucky7");
                textShapeBonus.SetScoreToShow(lucky7Score * chainBonusMult);
                textShapeBonus.SetParent(puzzle.scoreController.centerParent);
                textShapeBonus.SetColor(puzzle.scoreController.purpleColor);
            }

            // Sound///////////////////////////////////////////////////////////
            audioDirector.PlayOneShotWithPriority(lucky7SFX, 1f, true, BONUS_SOUND_PRIORITY);
        }
        else if (totalBlobCount == 6 && fruitCount == 0)
        {
            // Reset number of Shape bonuses in sequence
            numberOfShapeBonusesInARow = 0;
            
            // Bonus text object
            if (bonusTextObject != null)
            {
                // SixString is exactly 6 blobs with no fruit. The bonus popups are raised by
                // different amounts, from 90 for shape bonus up to 130 for Blackjack.
                GameObject textBounce = NGUITools.AddChild(puzzle.scoreController.centerParent, bonusTextObject);
                textBounce.transform.localPosition += new Vector3(0,110,0);

                SpawnScoreAfterSeconds textShapeBonus = textBounce.GetComponentInChildren<SpawnScoreAfterSeconds>();
                textShapeBonus.SetTextOfThis("SixString");
                textShapeBonus.SetScoreToShow(sixStringScore * chainBonusMult);
                textShapeBonus.SetParent(puzzle.scoreController.centerParent);
                textShapeBonus.SetColor(new Color32(240, 150, 255, 255));
            }

            // Sound///////////////////////////////////////////////////////////
            audioDirector.PlayOneShotWithPriority(sixStringSFX, 1f, true, BONUS_SOUND_PRIORITY);
        }
        else if (totalBlobCount == 8 && fruitCount == 0)
        {
            // Reset number of Shape bonuses in sequence
            numberOfShapeBonusesInARow = 0;

            // Bonus text object
            if (bonusTextObject != null)
            {
                // Magic8 is exactly 8 blobs with no fruit.
                GameObject textBounce = NGUITools.AddChild(puzzle.scoreController.centerParent, bonusTextObject);
                textBounce.transform.localPosition += new Vector3(0,120,0);

                SpawnScoreAfterSeconds textShapeBonus = textBounce.GetComponentInChildren<SpawnScoreAfterSeconds>();
                textShapeBonus.SetTextOfThis("Magic8");
                textShapeBonus.SetScoreToShow(magicEightScore * chainBonusMult);
                textShapeBonus.SetParent(puzzle.scoreController.centerParent);
                textShapeBonus.SetColor(new Color32(190, 190, 255, 255));
            }

            // Sound///////////////////////////////////////////////////////////
            audioDirector.PlayOneShotWithPriority(magic8SFX, 1f, true, BONUS_SOUND_PRIORITY);
        }
        else if (totalBlobCount == 21 && fruitCount == 0)
        {
            // Reset number of Shape bonuses in sequence
            numberOfShapeBonusesInARow = 0;

            // Bonus text object
            if (bonusTextObject != null)
            {
                // Blackjack is exactly 21 blobs with no fruit.
                GameObject textBounce = NGUITools.AddChild(puzzle.scoreController.centerParent, bonusTextObject);
                textBounce.transform.localPosition += new Vector3(0,130,0);

                SpawnScoreAfterSeconds textShapeBonus = textBounce.GetComponentInChildren<SpawnScoreAfterSeconds>();
                textShapeBonus.SetTextOfThis("Blackjack");
                textShapeBonus.SetScoreToShow(blackJackScore * chainBonusMult);
                textShapeBonus.SetParent(puzzle.scoreController.centerParent);
                textShapeBonus.SetColor(new Color32(200, 200, 200, 255));
            }

            // Sound///////////////////////////////////////////////////////////
            audioDirector.PlayOneShotWithPriority(blackJackSFX, 1f, true, BONUS_SOUND_PRIORITY);
        }
        else
        {
            // Any pop that is not one of the bonus shapes ends the shape-bonus streak.
            numberOfShapeBonusesInARow = 0;
        }

        return score;
    }

    /// <summary>
    /// The base version adds coins straight to the score controller; the blob transform is not used
    /// here.
    /// </summary>
    public virtual void AddCoins(int coinCount, Transform blob)
    {
        puzzle.Score.AddCoins(coinCount);
    }
    
    public virtual void AddSpecial(int amount, Transform blob)
    {
    }

    public virtual void ShowFinalResults()
    {
    }

    public virtual void SaveCumulativeScore(long score)
    {
    }
    
    public virtual void IncrementGamesPlayed()
    {
        // Logs an error unless a derived class replaces this method.
        Logger.Error("Did not override games played stat!");
    }
    
    public virtual long GetHighScore()
    {
        return 0;
    }

    public virtual long GetWeeklyHighScore()
    {
        return 0;
    }

    public virtual void SaveHighScore(long score)
    {
    }

    public void PlayGameOverSFX()
    {
        audioDirector.PlayOneShot(gameOverSFX, true);
    }
    
    /// <summary>
    /// Ends the round. It silences notifications and saves scores. It sets the high-score flags and
    /// converts the final score to rank XP. It records per-mode level stats and passes everything
    /// to the score controller's results screen.
    /// </summary>
    public virtual void GameOver(FailStateNames failstate)
    {
        GameFlowController.GetInstance().NotificationsAllowed = GameFlowController.NotificationLevel.None;

        gameOverState = true;
        
        // The game-over sound is skipped for the countdown, time-up and max-level endings.
        if (failstate != FailStateNames.CountdownExpired && failstate != FailStateNames.TimeUp && failstate != FailStateNames.MaxLevelReached)
        {
            PlayGameOverSFX();
        }
        
        ScoreController scoreController = puzzle.Score; 
        
        // Coins become a purchase transaction only when at least one was earned; analytics get the
        // count either way.
        if (scoreController.Coins > 0)
        {
            Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.CoinCount, scoreController.Coins);
        }

        // Do the analytics
        Analytics.LogEventWithValue(Analytics.Event.EarnedCoins, scoreController.Coins);
        Analytics.LogEventWithValue(Analytics.Event.ShapeBonusesPerGame, numShapeBonus);

        // The previous highs are read before SaveCumulativeScore and SaveHighScore run, so the
        // comparison below uses the old values.
        long prevHighScore = GetHighScore();
        long prevWeeklyHighScore = GetWeeklyHighScore();
        long cumulativeScore = scoreController.Score;
        
        SaveCumulativeScore(cumulativeScore);

        // Record where this game ended up.
        Statistics.GetInstance().Record(StatNames.LastGameScore, cumulativeScore);
        SaveHighScore(cumulativeScore);
        
        // A new all-time high is flagged only when a prior high existed, so a first game never
        // shows it. The weekly flag is checked only when the all-time high is not beaten. For
        // example, previous highs of 5000 and 3000 with a score of 4000 set isWeeklyHigh.
        if (scoreController.Score > prevHighScore)
        {
            // Only set the isHighScore flag if there was a prior high score.
            if (prevHighScore != 0)
            {
                isHighScore = true;
            }
        }
        else
        {
            if (scoreController.Score > prevWeeklyHighScore && prevWeeklyHighScore != 0)
            {
                isWeeklyHigh = true;
            }
        }
        
        
        // Add the xp to the users pool
        RankManager rankManager = RankManager.GetInstance();
        // The old XP and rank are captured before AddXp so the results screen can show the change
        // from them.
        long oldXp = rankManager.CurrentRankXp;
        long oldRank = rankManager.Rank;
        long xpToAdd = rankManager.ScoreToXp(cumulativeScore);
        
        rankManager.AddXp(xpToAdd, false);
        
        // Save off some additional stats
        Statistics.GetInstance().Record(StatNames.LastGameCombo, scoreController.Combo);
        Statistics.GetInstance().Record(StatNames.LastGameLevel, scoreController.Level);
        Statistics.GetInstance().RecordHighest(StatNames.HighestLevel, scoreController.Level);

        GameFlowController.GameModeType mode = GameFlowController.GetInstance().GetGameMode;
        // Each listed mode logs its own analytics event and highest-level stat. Easy uses the
        // Normal names and Normal uses the Expert ones. Modes not listed record nothing here.
        switch (mode)
        {
        case GameFlowController.GameModeType.Easy:
            Analytics.LogEventWithValue(Analytics.Event.LevelReachedNormal, scoreController.Level);
            Statistics.GetInstance().RecordHighest(StatNames.HighestLevelNormal, scoreController.Level);
            break;
        case GameFlowController.GameModeType.Normal:
            Analytics.LogEventWithValue(Analytics.Event.LevelReachedExpert, scoreController.Level);
            Statistics.GetInstance().RecordHighest(StatNames.HighestLevelExpert, scoreController.Level);
            break;
        case GameFlowController.GameModeType.Timed:
            Analytics.LogEventWithValue(Analytics.Event.LevelReachedTimed, scoreController.Level);
            Statistics.GetInstance().RecordHighest(StatNames.HighestLevelTimed, scoreController.Level);
            break;
        case GameFlowController.GameModeType.Survival:
            Analytics.LogEventWithValue(Analytics.Event.LevelReachedSkull, scoreController.Level);
            Statistics.GetInstance().RecordHighest(StatNames.HighestLevelSkull, scoreController.Level);
            break;
        case GameFlowController.GameModeType.Fungus:
            Analytics.LogEventWithValue(Analytics.Event.LevelReachedFungus, scoreController.Level);
            Statistics.GetInstance().RecordHighest(StatNames.HighestLevelFungus, scoreController.Level);
            break;
        case GameFlowController.GameModeType.Cupcake:
            Analytics.LogEventWithValue(Analytics.Event.LevelReachedCupcake, scoreController.Level);
            Statistics.GetInstance().RecordHighest(StatNames.HighestLevelCupcake, scoreController.Level);
            break;
        }

        ShowFinalResults();
        
        IncrementGamesPlayed();
        
        // Show the end game rank results.
        puzzle.Score.SetupGameOverResults(isHighScore, isWeeklyHigh, oldRank, oldXp, xpToAdd);
        
        // Record the last game mode played
        int modeIndex = (int)GameFlowController.GetInstance().GetGameMode;
        Statistics.GetInstance().Record(StatNames.LastGameModePlayed, modeIndex);

        // Record the last game timestamp
        Statistics.GetInstance().Record(StatNames.LastGameTimestamp, Utils.TimeSinceEpoch());
    }

   
    
    public virtual int GetStartingEnvironmentIndex()
    {
        return 0;
    }
    
    public virtual bool ShowHUD()
    {
        return true;
    }

    public void  SetSpecialMode(SpecialMode mode, bool status)
    {
       // Both accessors index by the enum value without a range check.
       specialModeStatus[(int)mode] = status;
    }

    public bool GetSpecialMode(SpecialMode mode)
    {
       return specialModeStatus[(int)mode];
    }

    public virtual GameObject FruitPreSpawn(GameObject obj)
    {
        // The default returns the object unchanged.
        return obj; 
    }
}
