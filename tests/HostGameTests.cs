/*
 * Plays each game mode through typed commands and checks its screens, stats and endings. Open
 * seeds Unity's random generator, builds the scene, records a tutorial game, tokens and unlocks,
 * adds one of each owned stat and opens the game setup. Play then picks a mode and the default
 * area, and Frozen also spends a freeze drop and drops three fruit so power-ups can be tried at
 * leisure. Tests that need a short game change the mode prefab's rules after Open and before Play.
 * Ended runs the engine until the results are up, clears missions and unlock popups, and returns
 * why the game ended.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each mode and power-up played from the game setup screen through the host's scene and typed
/// commands: the fruit falls, the player turns the tower, drops, taps and uses the buttons, and
/// each game ends its mode's way; the New! markers, the mode's name, the last game's stats and the
/// Wuk's Place achievement around the games.
/// </summary>
public class HostGameTests : EngineTest
{
	/// <summary>
	/// Seed for Unity's random generator, set before each build so a test's boards and fruit repeat
	/// from run to run; a test may change it before calling Open or Frozen.
	/// </summary>
	private int seed = 3;

	/// <summary>
	/// When true, Open leaves the freeze drop lesson's flag unset, so the first game stops to teach
	/// it.
	/// </summary>
	private bool freezeDropLesson;

	// A player past the tutorial (and, unless freezeDropLesson is set, past the freeze drop lesson)
	// who owns the given stats, on the game setup screen.
	private void Open(params TransactionalNames[] owned)
	{
		// Seeded before Build, so any random draws made while the scene is built also repeat.
		UnityEngine.Random.seed = seed;
		Build();
		// A tutorial game on record keeps the start from opening the tutorial; the tutorial test
		// builds without this step and lands in it.
		Statistics.GetInstance().Record(StatNames.TutorialGamesPlayed, 1);
		Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.TokenCount, 5);
		// Timed and Skulls are opened here, while Expert stays locked until a test unlocks it.
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.TimedModeUnlocked, true);
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.SurvivalModeUnlocked, true);
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.FreezeDropTutorialPlayed, !freezeDropLesson);
		// Each stat named adds one, so a name passed twice gives two, as the nuke test does to
		// reach upgrade level 2.
		foreach (TransactionalNames stat in owned)
			Statistics.GetInstance().AddAnonymousPurchaseTransaction(stat, 1);
		// Settle runs after the stats and flags are set, so the screens it brings up already see
		// them before Play is clicked.
		commands.Settle();
		commands.Run("click Main Menu/Play");
	}

	private Puzzle Play(string mode)
	{
		// The area select is passed with its default choice; the Wuk's Place test clicks its own
		// area in between instead.
		commands.Run("click Game Setup/Modes/" + mode);
		commands.Run("click Game Setup/Play");
		commands.Run("click Area Select/Play");
		Assert.True(scene.Game.GameInProgress);
		return scene.Game;
	}

	// A mode prefab's rules, to shorten its game.
	private static T Rules<T>(GameObject mode) where T : GameRules { return (T)mode.GetComponent<GameMode>().rules; }

	// The mode started with the fruit frozen by a freeze drop, so the tower turns at leisure, and
	// three fruit dropped so the power-up buttons are ready.
	private Puzzle Frozen(string mode, params TransactionalNames[] owned)
	{
		// A freeze drop is added to whatever else the test owns, so the Freeze Drop button has one
		// to spend.
		Open(owned.Concat(new[] { TransactionalNames.FreezeDropCount }).ToArray());
		Puzzle puzzle = Play(mode);
		// Spent as soon as the game starts, before the first fruit has fallen.
		commands.Run("click Powerups/Freeze Drop/Buy Freeze Drop(Clone)/Button");
		Drop(3);
		return puzzle;
	}

	// A downward swipe: the falling piece drops at once.
	private void Drop(int times = 1)
	{
		// Stops early once the game is over, so asking for more drops than a game lasts does no
		// harm, as Drop(40) after a nuke relies on.
		for (int i = 0; i < times && scene.Game.GameInProgress; i++)
			commands.Run("swipe 480 400 480 200");
	}

	/// <summary>
	/// Runs the engine in half-second steps until done holds or the given game time passes, then
	/// asserts done, so a timeout fails the test; 10 seconds allows at most 20 steps, with done
	/// checked before each.
	/// </summary>
	private void Until(Func<bool> done, float seconds)
	{
		for (float t = 0.0f; t < seconds && !done(); t += 0.5f)
			Engine.Run(0.5f);
		Assert.True(done());
	}

	/// <summary>
	/// The default of 120 seconds of game time leaves room for games that are left to end on their
	/// own.
	/// </summary>
	private FailStateNames Ended(float seconds = 120.0f)
	{
		// The results come up once the iris has opened; completed missions show on top of them.
		Until(() => (Top == "Game Over" || Top == "Missions") && scene.Flow.NotificationsAllowed != GameFlowController.NotificationLevel.None, seconds);
		// Continue then Back leads from the missions to the results beneath them.
		if (Top == "Missions")
		{
			commands.Run("click Missions/Continue");
			commands.Run("click Missions/Back");
		}
		// Unlock popups can lie over the results too and are closed before the screen is checked.
		CloseUnlocks();
		Assert.Equal("Game Over", Top);
		// Any exception the engine caught while the game ran fails the test here.
		Assert.Empty(Engine.Exceptions);
		return scene.Game.Rules.FailStateCause;
	}

	// Unlocks earned by the games so far show as popups once notifications are allowed.
	private void CloseUnlocks()
	{
		// Each OK closes one popup, so several unlocks earned together are closed one after
		// another.
		while (Top == "Unlocked")
			commands.Run("click Unlocked/OK");
	}

	private static int Count(string tag)
	{
		// Counts only tagged objects that carry a BoardObject, leaving out others with the same
		// tag.
		return GameObject.FindGameObjectsWithTag(tag).Count(o => o.GetComponent<BoardObject>() != null);
	}

	// Swipes until the camera faces the column: a swipe left brings the next column round.
	private void Face(int column)
	{
		// Left turns needed, modulo the 8 columns; adding 8 keeps the difference from going
		// negative. From lane 6 to column 1: (1 - 6 + 8) % 8 = 3 swipes left. From lane 1 to
		// column 6: 5 turns left, so the shorter way, 3 swipes right, is taken.
		int turns = (column - scene.GameCamera.FindClosestLane() + 8) % 8;
		for (int i = 0; i < Math.Min(turns, 8 - turns); i++)
			commands.Run(turns <= 4 ? "swipe left" : "swipe right");
	}

	// A column whose top piece is a blob that can take a fruit (of one of the colours given), and
	// that blob.
	private int TopBlob(out BoardObject blob, params BoardObject.BoardColor[] colors)
	{
		// Columns are scanned from 0 and the first match is returned, so the column found depends
		// on the seeded board.
		for (int column = 0; column < 8; column++)
		{
			blob = scene.Game.GetObject(scene.Game.GetHighestOccupiedRow(column), column);
			// Fruit and blobs already loaded are skipped; an empty colour list accepts a blob of
			// any colour.
			if (blob != null && !blob.IsFruit && !blob.Loaded && (colors.Length == 0 || colors.Contains(blob.color)))
				return column;
		}
		// Reached only when no column qualifies, which fails the calling test.
		throw new InvalidOperationException("no open blob");
	}

	[Fact]
	public void EasyEndsWhenFruitOverflowsAndItsResultsAndStatsOutliveARestart()
	{
		Open();
		Puzzle puzzle = Play("Easy");
		Assert.Contains("Level 1/25", commands.Look());
		// Nothing is dropped, so the fruit is left to pile up until it overflows.
		Assert.Equal(FailStateNames.FruitOverflow, Ended());
		string results = commands.Look();
		Assert.Contains("Easy Mode", results);
		Assert.Contains("Rank 0", results);
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.EasyGamesPlayed));

		// Replay reuses the same Puzzle, so the reference taken for the first game sees the second
		// one start.
		commands.Run("click Game Over/Replay");
		Assert.True(puzzle.GameInProgress);
		// The last game's freeze drop button went with it.
		Assert.Single(scene.Powerups.freezeDropParent.GetComponentsInChildren<BuyFreezeDrop>());
		// Any ending is accepted for the replayed game.
		Assert.NotEqual(FailStateNames.NotDetermined, Ended());
		commands.Run("click Game Over/Main Menu");
		CloseUnlocks();
		Assert.Equal("Main Menu", Top);

		// Restart saves the stats and rebuilds on the same save folder, so the count of 2 below
		// proves the first build's games were saved and read back.
		Restart();
		// The rebuilt start shows a tip, which must be closed before the menu can be used.
		commands.Run("click Tip/Close");
		commands.Run("click Main Menu/Play");
		Assert.Contains("Expert", commands.Look());
		Assert.Equal(2, Statistics.GetInstance().GetLong(StatNames.EasyGamesPlayed));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ExpertOpensOnceUnlockedShowsItsSequenceAndEndsWhenTheStackFills()
	{
		Open();
		commands.Run("click Game Setup/Modes/Expert");
		// While locked, Expert shows ??? and Click reports that its Play button could not be
		// clicked rather than failing.
		Assert.Contains("???", commands.Look());
		Assert.False(commands.Click("Game Setup/Play"));

		// After the unlock, going back and in again opens the setup screen with Expert playable.
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.NormalModeUnlocked, true);
		commands.Run("back");
		commands.Run("click Main Menu/Play");
		// One turn per stack change makes the stack fill fast enough to end within Ended's wait.
		Rules<NormalGameRules>(scene.Flow.normalModePrefab).turnsPerStackChange = 1;
		Puzzle puzzle = Play("Expert");
		Assert.Equal(GameFlowController.GameModeType.Normal, scene.Flow.GameMode);
		Assert.True(scene.Score.normalModeHud.activeInHierarchy);
		// The HUD's first blob sprite is tinted with a colour from the sequence rather than left
		// white.
		Assert.NotEqual(scene.Score.whiteColor, (Color32)GameObject.Find("Normal Blob 1").GetComponent<UISprite>().color);
		// Four colour letters from the seven shown, then the count popped so far.
		Assert.Matches(@"Sequence: [ROYGBPK]( [ROYGBPK]){3} \(0 popped\)", commands.Look());
		Assert.Equal(FailStateNames.BlobsOverflow, Ended());
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.NormalGamesPlayed));
	}

	[Fact]
	public void TimedShowsTheClockAndEndsWhenTimeIsUp()
	{
		Open();
		// Eight seconds, shown as 0:08, so the clock runs out soon.
		Rules<TimedGameRules>(scene.Flow.timedModePrefab).startingTime = 8.0f;
		Play("Timed");
		Assert.Contains("0:08", commands.Look());
		Assert.True(Count("Clock") > 0);
		Assert.Equal(FailStateNames.TimeUp, Ended());
		Assert.Contains("Timed Mode", commands.Look());
	}

	[Fact]
	public void AreaSelectAndPauseNameTheModeChosen()
	{
		Open();
		commands.Run("click Game Setup/Modes/Timed");
		commands.Run("click Game Setup/Play");
		// The area select already names the chosen mode before any game starts.
		Assert.Contains("Timed Mode", commands.Look());
		commands.Run("back");
		Play("Skulls");
		commands.Run("click Puzzle/HUD/Pause");
		Assert.Equal("Pause", Top);
		Assert.Contains("Skull Mode", commands.Look());
	}

	[Fact]
	public void SkullsStartWithTwoCountdownsThatEndTheGameWhenTheyRunOut()
	{
		Open();
		Play("Skulls");
		// Skulls mode starts with two skulls on the board.
		Assert.Equal(2, Count("Countdown"));
		// The fruit goes round the tower, so no lane fills before the skulls run out.
		for (int i = 0; i < 8 && scene.Game.GameInProgress; i++)
		{
			// Each fruit lands one column further round, so eight drops spread over all eight
			// columns.
			commands.Run("swipe left");
			Drop();
		}
		Assert.Equal(FailStateNames.CountdownExpired, Ended());
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.SurvivalGamesPlayed));
	}

	[Fact]
	public void ZenHasNoLevelsAndPlaysUntilTheFruitOverflows()
	{
		Open();
		// Zen is chosen only after an Easy game has been started and left through the pause menu.
		Play("Easy");
		commands.Run("click Puzzle/HUD/Pause");
		commands.Run("click Pause/Main Menu");
		commands.Run("click Main Menu/Play");
		Play("Zen");
		Assert.DoesNotContain("Level", commands.Look());
		Assert.Equal(FailStateNames.FruitOverflow, Ended());
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.ZenGamesPlayed));
	}

	[Fact]
	public void QuickplayFruitWaitsForASwipeAndTheLastFruitEndsTheGame()
	{
		Open();
		// Three fruit in all, so the third drop ends the game.
		Rules<QuickPlayGameRules>(scene.Flow.quickplayModePrefab).levelUpTurns = 3;
		Puzzle puzzle = Play("Quickplay");
		Assert.Contains("Fruit Left: 3", commands.Look());
		Assert.True(Count("BonusCountdown") > 0);
		int pieces = puzzle.ObjectCount();
		// Five seconds pass without a swipe and no piece is added, as Quickplay fruit falls only
		// when swiped.
		Engine.Run(5.0f);
		Assert.Equal(pieces, puzzle.ObjectCount());
		Drop(2);
		Assert.Contains("Fruit Left: 1", commands.Look());
		Drop();
		// Using up the last fruit ends the game as the top level reached.
		Assert.Equal(FailStateNames.MaxLevelReached, Ended());
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.BeatQuickplayMode));
	}

	// The game over screen posts and tweets the score of the game just played, with the game's link
	// and picture on the post.
	[Fact]
	public void GameOverPostsAndTweetsTheScore()
	{
		Open();
		Rules<QuickPlayGameRules>(scene.Flow.quickplayModePrefab).levelUpTurns = 3;
		Play("Quickplay");
		Drop(3);
		Ended();
		// Logging in from the results brings up the logged-in panel that holds Post Score.
		commands.Run("click Game Over/Facebook/Logged Out/Log In");
		// Printed collects what the device prints for the share call; the three-fruit quickplay
		// game scored 3,000, shown with its thousands separator.
		Assert.Contains("postToWall(3,000, I just scored 3,000 points in quickplay mode!, http://game.example/, http://game.example/icon.png, Can you beat my score?)", Printed(() => commands.Run("click Game Over/Facebook/Logged In/Post Score")));
		Assert.Contains("sendTweet(I just scored 3,000 points in quickplay mode!)", Printed(() => commands.Run("click Game Over/Tweet")));
	}

	[Fact]
	public void TheStatsScreenShowsTheLastGamesOwnFigureOnlyForItsMode()
	{
		Open();
		Rules<QuickPlayGameRules>(scene.Flow.quickplayModePrefab).levelUpTurns = 3;
		Play("Quickplay");
		Drop(3);
		Ended();
		commands.Run("click Game Over/Main Menu");
		CloseUnlocks();
		commands.Run("click Main Menu/More");
		commands.Run("click More Stuff/Stats");
		string look = commands.Look();
		// The stats screen shows quickplay's last-game figure, while the skull and fungus modes'
		// figures stay hidden.
		Assert.Contains("Fruit Left Last Game", look);
		Assert.DoesNotContain("Skulls Smashed Last Game", look);
		Assert.DoesNotContain("Mushrooms Popped Last Game", look);
	}

	[Fact]
	public void ASwipeAsTheResultsComeUpDoesNotDropTheNextGamesFirstFruit()
	{
		Open();
		// One fruit in all, so the first drop ends the game.
		Rules<QuickPlayGameRules>(scene.Flow.quickplayModePrefab).levelUpTurns = 1;
		Puzzle puzzle = Play("Quickplay");
		Drop();
		// The last fruit has ended the game; the results are on their way.
		commands.Run("swipe 480 400 480 200");
		Ended();
		// The new game's fruit must still wait for a swipe, which shows the swipe made as the
		// results came up was not kept for it.
		commands.Run("click Game Over/Replay");
		int pieces = puzzle.ObjectCount();
		Engine.Run(5.0f);
		Assert.Equal(pieces, puzzle.ObjectCount());
		Assert.Contains("Fruit Left: 1", commands.Look());
	}

	[Fact]
	public void FungusGrowsMushroomsAndItsFruitPopsTheBlobItLoads()
	{
		Open();
		Puzzle puzzle = Play("Fungus");
		Assert.True(Count("Mushroom") > 0);
		// The next fruit carries the power that pops the blob it loads.
		Assert.NotNull(puzzle.NextFruitSlot.GetComponentInChildren<FruitAutoExplodePower>());
		Assert.NotEqual(FailStateNames.NotDetermined, Ended());
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.FungusGamesPlayed));
	}

	[Fact]
	public void TutorialGameIsWonAfterEightFruitAndEndsOnTheMainMenu()
	{
		// Built without a tutorial game on record, so the start opens the tutorial.
		UnityEngine.Random.seed = seed;
		Build();
		commands.Settle();
		// Four Next clicks go through the tutorial's pages into its game.
		for (int i = 0; i < 4; i++)
			commands.Run("click Tutorial/Next");
		Assert.True(scene.Game.GameInProgress);
		Drop(8);
		// Each wait allows up to 10 seconds of game time, first for the win text, then for the
		// closing screen.
		Until(() => commands.Look().Contains("Tutorial passed!"), 10.0f);
		Until(() => commands.Look().Contains("Well Done!"), 10.0f);
		commands.Run("click Tutorial/Next");
		commands.Run("click Tutorial/Next");
		Assert.Equal("Main Menu", Top);
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.TutorialGamesPlayed));
		// One Mal on the menu, and the win's text does not come back in the next game.
		Assert.Single(Regex.Matches(commands.Look(), "Mal wears"));
		commands.Run("click Main Menu/Play");
		Play("Easy");
		Assert.DoesNotContain("You Win!", commands.Look());
	}

	[Fact]
	public void AGameWonAtLevel25InWuksPlaceEarnsTheWindupKnightAchievement()
	{
		Open();
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.WukAreaUnlocked, true);
		// One turn per level, so 24 drops take the game from level 1 to level 25.
		Rules<DefaultGameRules>(scene.Flow.easyModePrefab).levelUpTurns = 1;
		commands.Run("click Game Setup/Modes/Easy");
		commands.Run("click Game Setup/Play");
		commands.Run("click Area Select/WukArea");
		commands.Run("click Area Select/Play");
		Drop(24);
		Assert.Equal(FailStateNames.MaxLevelReached, Ended());
		// The achievement is both counted as a stat and kept as a flag.
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.AchievementWindupKnight));
		Assert.True(BooleanStore.GetInstance().Get(BooleanStore.BooleanName.AchievementWindupKnight));
	}

	[Fact]
	public void NewMarksAnUnlockedModeAndAreaUntilEachIsClicked()
	{
		Open();
		// Desert is unlocked after the setup screen is open; its marker is checked later on the
		// area select.
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.DesertUnlocked, true);
		// Timed, unlocked by Open, is marked New; Expert, still locked, is not.
		Assert.NotNull(GameObject.Find("Game Setup/Modes/Timed/Unlocked/New"));
		Assert.Null(GameObject.Find("Game Setup/Modes/Expert/Unlocked/New"));
		// Clicking a mode clears only its own marker, so Skulls keeps its own.
		commands.Run("click Game Setup/Modes/Timed");
		Assert.Null(GameObject.Find("Game Setup/Modes/Timed/Unlocked/New"));
		Assert.NotNull(GameObject.Find("Game Setup/Modes/Skulls/Unlocked/New"));
		commands.Run("click Game Setup/Play");
		Assert.NotNull(GameObject.Find("Area Select/Desert/Unlocked/New"));
		Assert.Null(GameObject.Find("Area Select/Arctic/Unlocked/New"));
		commands.Run("click Area Select/Desert");
		Assert.Null(GameObject.Find("Area Select/Desert/Unlocked/New"));
		Assert.True(BooleanStore.GetInstance().Get(BooleanStore.BooleanName.DesertClicked));
	}

	[Fact]
	public void CupcakeCountsTheCupcakesABombPops()
	{
		// A seed other than the default, giving a board on which this case can be played.
		seed = 4;
		Puzzle puzzle = Frozen("Cupcake", TransactionalNames.BombUpgrade, TransactionalNames.BombCount);
		GameObject[] cupcakes = GameObject.FindGameObjectsWithTag("Cupcake").Where(o => o.GetComponent<BoardObject>() != null).ToArray();
		BoardObject blob;
		// Only blobs of a colour some cupcake has are searched, so the bomb's pop reaches that
		// cupcake.
		int column = TopBlob(out blob, cupcakes.Select(o => o.GetComponent<BoardObject>().color).ToArray());
		GameObject cupcake = cupcakes.First(o => o.GetComponent<BoardObject>().color == blob.color);
		// The bomb becomes the falling piece after one more drop, so the tower is turned only then
		// and the bomb dropped onto the blob.
		commands.Run("click Powerups/Right/Bomb(Clone)");
		Drop();
		Face(column);
		Drop();
		Assert.False(cupcake.activeSelf);
		Assert.Equal(1, ((CupcakeGameRules)puzzle.Rules).GetNumCupcakes());
		Assert.Equal("1", scene.Score.cupcakesCollected.text);
		Assert.True(puzzle.Score.Score >= 250);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BombTakenByABlobPopsEveryBlobOfItsColour()
	{
		Puzzle puzzle = Frozen("Easy", TransactionalNames.BombUpgrade, TransactionalNames.BombCount);
		BoardObject blob;
		int column = TopBlob(out blob);
		commands.Run("click Powerups/Right/Bomb(Clone)");
		Drop();
		// After one drop the bomb, shown as &, is the falling piece.
		Assert.Contains("Falling: &", commands.Look());
		Face(column);
		Drop();
		// No piece tagged with the bomb-loaded blob's colour is left on the board.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Piece " + blob.color));
		Assert.True(puzzle.Score.Score > 0);
		Assert.Empty(Engine.Exceptions);
	}

	// Look tells the loaded blob, which a tap pops, from one holding a special, and shows each
	// skull's turns left.
	[Fact]
	public void RainbowFruitLoadsABlobOfAnyColourAndATapPopsItsChain()
	{
		// Skulls mode supplies the countdown skull that the board view is checked against.
		Puzzle puzzle = Frozen("Skulls");
		BoardObject blob;
		int column = TopBlob(out blob);
		// The rainbow fruit is queued in the spawner and falls after the current fruit is dropped.
		puzzle.Spawner.QueuePiece(scene.RainbowFruit);
		Drop();
		Face(column);
		Drop();
		Assert.True(blob.Loaded);
		string look = commands.Look();
		// Board rows in Look start with two spaces and a bar, with the top row printed first.
		string[] rows = look.Split('\n').Where(line => line.StartsWith("  |")).ToArray();
		Func<BoardObject, string> cell = piece => rows[puzzle.RowCount - 1 - piece.Row].Substring(3 + 3 * piece.Column, 3);
		// A loaded blob's cell ends in *, a skull's in +.
		Assert.EndsWith("*", cell(blob));
		BoardObject skull = GameObject.FindGameObjectsWithTag("Countdown").Select(o => o.GetComponent<BoardObject>()).First(o => o != null);
		Assert.EndsWith("+", cell(skull));
		// Look also lists each skull by row, column, the word Countdown and its turns left.
		Assert.Contains(skull.Row + " " + skull.Column + " Countdown " + skull.GetComponentInChildren<CountdownPower>().CountdownTime, look);
		// A tap on the loaded blob pops it and its chain.
		commands.Run("tap " + blob.Row + " " + column);
		Assert.False(blob.gameObject.activeSelf);
		Assert.True(puzzle.Score.Score >= 60);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FruitSmasherPopsTheTopFruit()
	{
		Puzzle puzzle = Frozen("Easy", TransactionalNames.FruitSmasherUpgrade, TransactionalNames.FruitSmasherCount);
		// Only fruit on the board count; those with a negative row are left out.
		int fruit = GameObject.FindGameObjectsWithTag("Fruit").Count(o => o.GetComponent<BoardObject>().Row >= 0);
		commands.Run("click Powerups/Right/Fruit Smasher(Clone)");
		// Three fruit are popped, or every one if fewer are on the board.
		Assert.Equal(Math.Max(0, fruit - 3), GameObject.FindGameObjectsWithTag("Fruit").Count(o => o.GetComponent<BoardObject>().Row >= 0));
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.FruitSmashersUsed));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void APowerupUseSpendsOneOfItsStockAndWithNoneLeftTheButtonDoesNothing()
	{
		Frozen("Easy", TransactionalNames.FruitSmasherUpgrade, TransactionalNames.FruitSmasherCount);
		// The one smasher owned shows as x1.
		Assert.Contains("x1", commands.Look());
		commands.Run("click Powerups/Right/Fruit Smasher(Clone)");
		Assert.Equal(0, Has(TransactionalNames.FruitSmasherCount));
		Assert.Contains("x0", commands.Look());
		// With the stock at 0, a second click after three more drops does not raise the count of
		// smashers used.
		Drop(3);
		commands.Run("click Powerups/Right/Fruit Smasher(Clone)");
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.FruitSmashersUsed));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NukeClearsTheBoardForOneNewLineAndPaysItsCoins()
	{
		// Upgraded to level 2, whose score is 1500.
		Puzzle puzzle = Frozen("Easy", TransactionalNames.NukeUpgrade, TransactionalNames.NukeUpgrade, TransactionalNames.NukeCount);
		Drop(2);
		int coins = Count("Coin");
		commands.Run("click Powerups/Left/Nuke(Clone)");
		// What remains after the nuke is a single fresh line, allowing 8 or 9 objects.
		Assert.InRange(puzzle.ObjectCount(), 8, 9);
		// Each coin on the board pays 5, so 3 coins before the nuke give 15.
		Assert.Equal(5 * coins, puzzle.Score.Coins);
		Assert.True(puzzle.Score.Score >= 1500);
		// A fresh line reuses the popped coins' blobs.
		Drop(5);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ClockMagnetCollectsTwoClocksForTheirTime()
	{
		Puzzle puzzle = Frozen("Timed", TransactionalNames.ClockMagnetUpgrade, TransactionalNames.ClockMagnetCount);
		int clocks = Count("Clock");
		float time = puzzle.Rules.TimeRemaining();
		commands.Run("click Powerups/Left/Clock Magnet(Clone)");
		// Exactly two clocks are taken, however many are on the board.
		Assert.Equal(clocks - 2, Count("Clock"));
		// The remaining time must rise by 8 to 10 seconds.
		Assert.InRange(puzzle.Rules.TimeRemaining(), time + 8.0f, time + 10.0f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkullSmasherPopsTheSkullClosestToGoingOff()
	{
		Puzzle puzzle = Frozen("Skulls", TransactionalNames.CountdownDestroyUpgrade, TransactionalNames.CountdownDestroyCount);
		commands.Run("click Powerups/Right/Skull Smasher(Clone)");
		// Skulls mode starts with two skulls, so one is left.
		Assert.Equal(1, Count("Countdown"));
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.NumberSkullsCollected));
		Assert.Equal("1", scene.Score.skullText.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AfterAGameTheMissionsLeadOnlyBackToTheResultsWhoseTallyPaysTheRankUp()
	{
		Frozen("Easy", TransactionalNames.NukeUpgrade, TransactionalNames.NukeCount, TransactionalNames.MalwearHeadphones);
		Drop(2);
		commands.Run("click Powerups/Left/Nuke(Clone)");
		Drop(40);
		// Missions come up first after this game, and are clicked only once notifications are
		// allowed.
		Until(() => Top == "Missions" && scene.Flow.NotificationsAllowed != GameFlowController.NotificationLevel.None, 10.0f);
		commands.Run("click Missions/Continue");
		// Coins and tokens held before the rank up is collected, to compare with after.
		long owned = Has(TransactionalNames.CoinCount) + Has(TransactionalNames.TokenCount);
		// The results lie beneath: no button skips them.
		Assert.DoesNotContain("Main Menu", commands.Look());
		commands.Run("click Missions/Back");
		Until(() => Top == "Rank Up", 5.0f);
		commands.Run("click Rank Up/Collect");
		Assert.Equal(1, scene.Ranks.Rank);
		Assert.True(Has(TransactionalNames.CoinCount) + Has(TransactionalNames.TokenCount) > owned);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BarrierStandsForThreeTurns()
	{
		Frozen("Easy", TransactionalNames.ForcefieldUpgrade, TransactionalNames.ForcefieldCount);
		Drop(2);
		// While it stands, Look shows Barrier Field.
		commands.Run("click Powerups/Left/Barrier(Clone)");
		Assert.Contains("Barrier Field", commands.Look());
		Drop(3);
		Assert.DoesNotContain("Barrier Field", commands.Look());
		// Exactly one Barrier Down object is left in the scene once the barrier has gone.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Transform)), o => o.name == "Barrier Down(Clone)");
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.BarriersUsed));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FreezeDropStopsTheFruitAndWithNoneLeftOffersMoreFromThePauseMenu()
	{
		// The device treats this pack as already paid, so accepting the offer gives 5 freeze
		// drops.
		AndroidDevice.Activity.MarkPaidForTest("freezedrops_5");
		// Frozen gives one freeze drop and spends it at once, so the count ends at 0.
		Puzzle puzzle = Frozen("Easy");
		// While the fruit is frozen, the piece count holds over five seconds.
		int pieces = puzzle.ObjectCount();
		Engine.Run(5.0f);
		Assert.Equal(pieces, puzzle.ObjectCount());
		Assert.Equal(0, Statistics.GetInstance().GetTransactional(TransactionalNames.FreezeDropCount));

		commands.Run("click Puzzle/HUD/Pause");
		commands.Run("click Pause/Main Menu");
		commands.Run("click Main Menu/Play");
		Play("Easy");
		// With none left, the button offers more instead of freezing the fruit.
		commands.Run("click Powerups/Freeze Drop/Buy Freeze Drop(Clone)/Button");
		Assert.Contains("You're out of Freeze Drops! Buy 5 more?", commands.Look());
		// The 5 bought are added and one is spent, leaving 4; the game is then resumed from the
		// pause menu.
		commands.Run("click Confirmation Dialog/Accept");
		commands.Run("click Pause/Resume");
		Assert.True(puzzle.Rules.GetSpecialMode(SpecialMode.FreezeDrop));
		Assert.Equal(4, Statistics.GetInstance().GetTransactional(TransactionalNames.FreezeDropCount));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheFirstGamePausesToTeachTheFreezeDropAndGivesOneToTry()
	{
		freezeDropLesson = true;
		Open();
		Puzzle puzzle = Play("Easy");
		// One second into the first game the lesson pops up and stops time.
		Engine.Run(1.0f);
		Assert.Equal("Tutorial Popup", Top);
		Assert.Contains("Tap the Freeze Drop button", commands.Look());
		Assert.Equal(0.0f, Time.timeScale);

		// No freeze drop is owned, yet the button works here, and the count stays at 0 afterwards.
		commands.Run("click Powerups/Freeze Drop/Buy Freeze Drop(Clone)/Button");
		Assert.Contains("While the fruit is frozen", commands.Look());
		commands.Run("click Tutorial Popup/OK");
		// OK sets the time scale back to 1.
		Assert.Equal(1.0f, Time.timeScale);
		Assert.True(puzzle.Rules.GetSpecialMode(SpecialMode.FreezeDrop));
		Assert.Equal(0, Statistics.GetInstance().GetTransactional(TransactionalNames.FreezeDropCount));
		Assert.True(BooleanStore.GetInstance().Get(BooleanStore.BooleanName.FreezeDropTutorialPlayed));
		Assert.Empty(Engine.Exceptions);
	}

	// Shown again without its button hidden, the lesson's popup brings the button back.
	[Fact]
	public void ThePopupWindowShowsItsButtonAgainWhenAskedTo()
	{
		freezeDropLesson = true;
		Open();
		Play("Easy");
		Engine.Run(1.0f);
		// Shown over the lesson's popup with true as its second argument, so OK can be clicked to
		// leave the popup.
		PopupWindow.GetInstance().Show("Tap OK", true);
		commands.Run("click Tutorial Popup/OK");
		Assert.NotEqual("Tutorial Popup", Top);
	}

	// The menu layout's two windows: the one asked for shows, the other hides.
	[Fact]
	public void ThePopupWindowShowsEachWindowAskedFor()
	{
		Open();
		PopupWindow window = PopupWindow.GetInstance();
		// Fill gives the window's unset fields objects, so the calls below have panels to switch.
		Fill(window);
		window.panelMenu.SetActive(false);
		window.SetPanel(PopupWindow.PanelStyle.menu);
		// Asking for window 1 after window 0 shows the second window and hides the first.
		window.ShowWindow("First", 0);
		window.ShowWindow("Second", 1);
		Assert.True(window.panelMenuWindow2.activeSelf);
		Assert.False(window.panelMenuWindow.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EachGameScoresATNTPopByTheTNTUpgradeLevelItStartsWith()
	{
		// With one TNT upgrade, a three-piece TNT pop scores 200.
		Open(TransactionalNames.TNTUpgrade);
		int levelOne = Play("Easy").Rules.CalculateScore(3, 0, 0, SpecialBombType.TNT);
		commands.Run("click Puzzle/HUD/Pause");
		commands.Run("click Pause/Main Menu");
		// Two more upgrades between games make level 3, and the next game scores the same pop as
		// 350.
		Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.TNTUpgrade, 2);
		commands.Run("click Main Menu/Play");
		Assert.Equal(200, levelOne);
		Assert.Equal(350, Play("Zen").Rules.CalculateScore(3, 0, 0, SpecialBombType.TNT));
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData("Timed")]
	[InlineData("Quickplay")]
	[InlineData("Easy")]
	public void OwnedPerksChangeTheGame(string mode)
	{
		Open(TransactionalNames.ChainBoosterPerk, TransactionalNames.QuickerClocksPerk, TransactionalNames.PromoteSkullsPerk,
			TransactionalNames.FruitSpawnPerk, TransactionalNames.TNTUpgrade);
		Puzzle puzzle = Play(mode);
		// Each mode gets the chain bonus of 1.25.
		Assert.Equal(1.25f, puzzle.Rules.ChainBonus);
		Assert.Equal(0.2f, ((DefaultSpawner)puzzle.Spawner).specialObjects.Last().spawnLikelihood, 3);
		// The other perks are checked only in the mode where they apply: the starting time, the
		// longest bonus countdown and the ideal count of a special piece.
		if (mode == "Timed")
			Assert.Equal(130.0f, ((TimedGameRules)puzzle.Rules).GetInitialTime);
		if (mode == "Quickplay")
			Assert.Equal(7, GameObject.FindGameObjectsWithTag("BonusCountdown").Max(o => o.GetComponentInChildren<BonusCountdownPower>().CountdownTime));
		if (mode == "Easy")
			Assert.Equal(2.0f, ((LineSpawnerNormal)((DefaultGameRules)puzzle.Rules).Spawner).specialPieces[1].idealCountInStack);
		Assert.Empty(Engine.Exceptions);
	}
}
