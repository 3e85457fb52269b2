/*
 * Runs Quickplay on top of DefaultGameRules: each completed turn counts one dropped fruit against
 * levelUpTurns, and the HUD shows levelUpTurns minus that count as the fruit left, with big
 * notices at set counts. StartNewGame resets the counters and HUD and turns FreezeDrop on, and
 * GameOver turns it off again. Popped mushrooms are counted as stars. Scores feed both all-time
 * and weekly stats, and the weekly pair is replaced once its timestamp falls before
 * LeaderboardManager's current term start.
 */
using UnityEngine;

/// Ruleset for Quickplay.
public class LimitedMovesGameRules : DefaultGameRules {
  // Declaration of parameters to be set in Unity Editor.
  public float startingDropSpeedIncrease;

  /// Number of fruit dropped so far (number of turns taken)
  private int numFruitDropped;

  /// Number of mushrooms popped (number of stars earned)
  private int numMushroomsPopped;

  /// Initial worth of a mushroom (used for end of the level tallying)
  public int startingMushroomWorth;

  /// @see GameRules::FruitPreSpawn
  /// until we have a better way to attach AutoExplosion FX we just add it here
  public override GameObject FruitPreSpawn(GameObject obj) {
    // Only objects tagged Fruit get the auto-explode power.
    if (obj.tag == "Fruit") {
      // make sure we add this only once
      FruitAutoExplodePower pwr = obj.GetComponentInChildren<FruitAutoExplodePower>();
      // The search also covers the object itself, so an object passing through here again never
      // gets a second component.
      if (null == pwr) {
        obj.AddComponent<FruitAutoExplodePower>();
      }
    }

    return obj;
  }

  /// @see GameRules::StartNewGame
  public override void StartNewGame() {
    base.StartNewGame();

    PuzzleController.Score.ShowQuickplayModeHud(true);
    PuzzleController.Score.AddStarCount(0);
    PuzzleController.Score.SetQuickplayText(levelUpTurns, levelUpTurns);
    PuzzleController.Score.ShowStarNotice(false);
    // Both counters restart here, so the fruit-left text and star count always begin from a fresh
    // game.
    numFruitDropped = 0;
    numMushroomsPopped = 0;

    PuzzleController.DropSpeedFactor = startingDropSpeedIncrease;

    PuzzleController.Score.Level = 1;
    SetSpecialMode(SpecialMode.FreezeDrop, true);

    PuzzleController.Score.SetLevelSlider(1.0f);
    PuzzleController.Score.SetQuickplayText(levelUpTurns, levelUpTurns);
  }

  public override int GetStartingEnvironmentIndex() {
    return 1;
  }

  protected override void CalculateLevelBar() {
    // The float casts avoid integer division. For example, 30 turns since the last level-up out of
    // 100 gives 1 - 0.3 = 0.7, so the bar drains from full to empty.
    float slide =
      1.0f - ((float)turnsSinceLastLevelUp / (float)currentLevelUpTurns);
    PuzzleController.Score.SetLevelSlider(slide);
  }

  /// Score u dun good.
  public void IncrementNumberMushrooms() {
    numMushroomsPopped++;
    PuzzleController.Score.AddStarCount(numMushroomsPopped);
  }

  /// Bragging rights.
  public int GetNumMushrooms() {
    return numMushroomsPopped;
  }

  /// @see GameRules::TurnComplete
  public override void TurnComplete() {
    base.TurnComplete();

    // Remove one drop from the available ones
    numFruitDropped++;

    // Fruit left is levelUpTurns - numFruitDropped; with levelUpTurns 100, after 50 turns this
    // shows 50 of 100.
    Puzzle.GetPuzzle().Score.SetQuickplayText(levelUpTurns - numFruitDropped, levelUpTurns);
    string fruitLeftText;
    // One fruit left shows the LastFruit notice; 75, 50, 25, 10 or 5 left show FruitToGo formatted
    // with that count; every other count shows no notice.
    if ((levelUpTurns - numFruitDropped) == 1) {
      Puzzle.GetPuzzle().Score.RemainingFruitBigText(Localization.instance.Get("LastFruit"));
    } else if ((levelUpTurns - numFruitDropped) == 75
            || (levelUpTurns - numFruitDropped) == 50
            || (levelUpTurns - numFruitDropped) == 25
            || (levelUpTurns - numFruitDropped) == 10
            || (levelUpTurns - numFruitDropped) == 5) {
      fruitLeftText = Localization.instance.Get("FruitToGo");
      Puzzle.GetPuzzle().Score.RemainingFruitBigText(
          string.Format(fruitLeftText, (levelUpTurns - numFruitDropped)));
    }
  }

  /// @see GameRules::GameOver
  public override void GameOver(FailStateNames failstate) {
    base.GameOver(failstate);

    SetSpecialMode(SpecialMode.FreezeDrop, false);
  }

  /// @see GameRules::GetHighScore
  public override long GetHighScore() {
    return Statistics.GetInstance().GetLong(StatNames.HighScoreQuickplay);
  }

  public override long GetWeeklyHighScore() {
    return Statistics.GetInstance().GetLong(StatNames.RecentHighScoreQuickplay);
  }

  /// @see GameRules::ShowFinalResults
  public override void ShowFinalResults() {
    long currentCombo = PuzzleController.Score.Combo;
    PuzzleController.Score.ShowFinalResults(Localization.instance.Get("BestChainFormat"),
        currentCombo, Localization.instance.Get("Quickplay"), StatNames.RecentHighScoreQuickplay );
    // Records the unused fruit both as a stat and as an analytics value.
    Statistics.GetInstance().Record(StatNames.LastFruitLeft, (levelUpTurns - numFruitDropped));
    Analytics.LogEventWithValue(Analytics.Event.FruitLeftInQuickplay, levelUpTurns - numFruitDropped);
  }

  /// @see GameRules::SaveHighScore
  public override void SaveHighScore(long score) {
    Statistics.GetInstance().RecordHighest(StatNames.HighScoreQuickplay, score);
    // The weekly best is overwritten when its timestamp predates the current term (a stale week,
    // or a timestamp of 0) or when the new score beats it, and the timestamp is set to now.
    if(
      Statistics.GetInstance().GetLong(StatNames.RecentHighScoreQuickplayTimestamp) < LeaderboardManager.CurrentTermStart() ||
      Statistics.GetInstance().GetLong(StatNames.RecentHighScoreQuickplay) < score
      ) {
      Statistics.GetInstance().Record(StatNames.RecentHighScoreQuickplay, score);
      Statistics.GetInstance().Record(StatNames.RecentHighScoreQuickplayTimestamp, Utils.TimeSinceEpoch());
    }
    // When RecordHighest reports a higher score, the weekly timestamp is refreshed again.
    if (Statistics.GetInstance().RecordHighest(StatNames.RecentHighScoreQuickplay, score)) {
      Statistics.GetInstance().Record(StatNames.RecentHighScoreQuickplayTimestamp, Utils.TimeSinceEpoch());
    }
    ExternalInterface.Instance.SaveScoreToPlatformLeaderboard(score,
        GameFlowController.GameModeType.Quickplay);
  }

  /// @see GameRules::SaveCumulativeScore
  public override void SaveCumulativeScore(long score) {
    Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreQuickplay, score);
    Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreAny, score);

    // Round the score down before logging so the logged values
    // are more nicely distributed
    long logged_score;
    // Each branch rounds down to a multiple of its step: 1,234,567 becomes 1,000,000, 45,678
    // becomes 40,000, and 999 becomes 0.
    if (score > 10000000L) {
      logged_score = score - (score % 1000000);
    } else if (score > 1000000L) {
      logged_score = score - (score % 1000000);
    }else if (score > 100000L) {
      logged_score = score - (score % 100000);
    } else if (score > 10000L) {
      logged_score = score - (score % 10000);
    } else {
      logged_score = score - (score % 1000);
    }

    Analytics.LogEventWithValue(Analytics.Event.ScoreQuickplay, logged_score);
  }

  /// @see GameRules::IncrementGamesPlayed
  public override void IncrementGamesPlayed() {
    Statistics.GetInstance().RecordAdditive(
        StatNames.QuickplayGamesPlayed, 1);
    Statistics.GetInstance().RecordAdditive(
        StatNames.TotalGamesPlayed, 1);
    // FreezeDrop games are counted only while that mode is on, which StartNewGame sets.
    if(GetSpecialMode(SpecialMode.FreezeDrop)) {
      Statistics.GetInstance().RecordAdditive(
          StatNames.FreezeDropGamesPlayed, 1);
    }
  }

  /// @see GameRules::BeatGame
  public override void BeatGame() {
    Statistics.GetInstance().RecordAdditive(
          StatNames.BeatQuickplayMode, 1);
  }
}
