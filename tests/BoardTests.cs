using System.Linq;
using UnityEngine;
using Xunit;
using Color = BoardObject.BoardColor;

/// <summary>
/// The board, its pieces and the rules, on a board of 6 lanes by 5 rows. Falling pieces wait at
/// the top (freeze drop) until the test sends them down.
/// </summary>
public class BoardTests : EngineTest
{
	/// <summary>
	/// Set by Scene. xUnit makes a fresh class instance for each test, so these never carry over
	/// from one test to the next.
	/// </summary>
	Puzzle puzzle;
	PuzzleCamera cam;
	DefaultSpawner spawner;

	// A known new line in place of the stock spawners' random ones: one blob pushed into lane 0.
	class OneBlobLine : LineSpawner
	{
		public override void SpawnNewLine(Puzzle puzzle)
		{
			// The blob comes from pieces[0], which Scene sets to a single blue blob, so every new
			// line adds a blue blob at row 0 of lane 0. NewLinePushesTheStackUp checks exactly
			// that.
			puzzle.AddRow();
			BoardObject blob = ((GameObject)Instantiate(pieces[0])).GetComponent<BoardObject>();
			puzzle.AddObject(blob, 0, 0);
			blob.Place();
		}
	}

	/// <summary>
	/// Each call makes a new prefab, named after its colour plus " fruit" or " blob" (for example
	/// "Red fruit"), so two calls with the same colour give two different prefabs. The tag is kept
	/// as given, which PoolHandsBackARetiredPiece relies on.
	/// </summary>
	static GameObject Piece(Color color, bool fruit, string tag = "Untagged")
	{
		GameObject prefab = Engine.CreatePrefab(color + (fruit ? " fruit" : " blob"));
		prefab.tag = tag;
		BoardObject piece = prefab.AddComponent<BoardObject>();
		piece.color = color;
		piece.isFruit = fruit;
		piece.moveSpeed = 60.0f;
		return prefab;
	}

	// A text prefab as the HUD instantiates it; the big end texts zoom out.
	static GameObject TextPrefab(bool zoomOut)
	{
		GameObject prefab = Engine.CreatePrefab("Text");
		prefab.AddComponent<UILabel>();
		prefab.AddComponent<AspectRatioScale>();
		if (zoomOut)
			prefab.AddComponent<ZoomOut>();
		return prefab;
	}

	/// <summary>
	/// The shared objects come first. The puzzle's object is created inactive and is activated only
	/// after all its fields, the score controller and Fill(score) are set. The rules follow it,
	/// with FreezeDrop on, so fruit waits until Drop. The green fruit has likelihood 0 and the
	/// passed fruit has 1, so the passed fruit is the one that drops.
	/// </summary>
	T Scene<T>(GameObject fruit) where T : DefaultGameRules
	{
		InputManager.Instance.Reset();
		new GameObject("Touch").AddComponent<TouchController>();
		new GameObject("Network Monitor").AddComponent<BackendInterface>();
		new GameObject("Statistics").AddComponent<Statistics>();
		new GameObject("Audio Director").AddComponent<AudioDirector>();
		new GameObject("Flow").AddComponent<GameFlowController>();
		new GameObject("Music").AddComponent<SegmentedMusicPlayer>().tracks = new SegmentedMusicPlayer.SegmentedTrack[0];
		new GameObject("Pools").AddComponent<ObjectPoolManager>();

		GameObject board = new GameObject("Puzzle");
		board.SetActive(false);
		puzzle = board.AddComponent<Puzzle>();
		puzzle.columnCount = 6;
		puzzle.rowCount = 5;
		puzzle.rowSize = 1.0f;
		puzzle.columnRadius = 3.0f;
		cam = new GameObject("Camera").AddComponent<PuzzleCamera>();
		cam.gameObject.AddComponent<Camera>();
		cam.puzzle = puzzle;
		puzzle.mainCamera = cam;
		puzzle.nextFruitSlot = new GameObject("Next").transform;
		ScoreController score = puzzle.scoreController = new GameObject("Score").AddComponent<ScoreController>();
		score.puzzle = puzzle;
		// All four texts share one plain prefab; only the game-over text gets ZoomOut.
		score.scoreAdded = score.timeAdded = score.levelUpBigText = score.lastWaveText = TextPrefab(false);
		score.gameOverBigText = TextPrefab(true);
		score.normalModeHighlights = new[] { new GameObject().AddComponent<UISprite>(), new GameObject().AddComponent<UISprite>() };
		score.timeText = new GameObject("Time").AddComponent<UILabel>();
		score.timeText.gameObject.AddComponent<TweenColor>();
		score.inGameChatterRandomness = 1000000;
		score.numberInChainToSpawnDripFX = 100;
		Fill(score);
		board.SetActive(true);

		T rules = new GameObject("Rules").AddComponent<T>();
		rules.maxLevelToWin = 25;
		// ThreeFruitsInALinePop expects a score of 15 for three fruits. That equals 3 times
		// fruitOnlyChainValue 5.
		rules.scoreChainIncrement = 10;
		rules.scoreChainMax = 100;
		rules.fruitOnlyChainValue = 5;
		rules.Spawner = rules.gameObject.AddComponent<OneBlobLine>();
		rules.Spawner.pieces = new System.Collections.Generic.List<GameObject> { Piece(Color.Blue, false) };
		rules.SetSpecialMode(SpecialMode.FreezeDrop, true);
		puzzle.Rules = rules;

		spawner = new GameObject("Spawner").AddComponent<DefaultSpawner>();
		spawner.dropHeight = 6.0f;
		spawner.specialObjects = new[] {
			new DefaultSpawner.SpecialObject { objectToSpawn = Piece(Color.Green, true), spawnLikelihood = 0.0f },
			new DefaultSpawner.SpecialObject { objectToSpawn = fruit, spawnLikelihood = 1.0f } };
		puzzle.Spawner = spawner;
		return rules;
	}

	/// <summary>
	/// StartGame can take several frames to take effect. At most 10 frames run here, so a game that
	/// never starts makes the test's asserts fail instead of looping forever.
	/// </summary>
	void Begin()
	{
		puzzle.StartGame();
		for (int i = 0; i < 10 && !puzzle.GameInProgress; i++)
			Engine.Frame(Engine.FrameTime);
	}

	/// <summary>
	/// Unlike OneBlobLine, this calls no Place(): the piece is simply set at that cell, with no
	/// fall.
	/// </summary>
	BoardObject Put(GameObject prefab, int row, int column)
	{
		BoardObject piece = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<BoardObject>();
		puzzle.AddObject(piece, row, column);
		return piece;
	}

	// Sends the waiting piece down, as a downward swipe does, and lets the turn finish.
	void Drop()
	{
		cam.CurrentDropMode = PuzzleCamera.DropMode.Immediate;
		// Run advances 0.4 s of frames. Tests that Drop twice in a row expect each turn to be over
		// within that time.
		Engine.Run(0.4f);
	}

	[Fact]
	public void FruitLandsOnItsBlobAndATapPopsTheChain()
	{
		DefaultGameRules rules = Scene<DefaultGameRules>(Piece(Color.Red, true));
		Begin();
		BoardObject red = Put(Piece(Color.Red, false), 0, 0);
		Put(Piece(Color.Red, false), 0, 1);
		Put(Piece(Color.Green, false), 0, 2);
		BoardObject above = Put(Piece(Color.Green, false), 1, 1);

		Drop();
		// The first red fruit drops into lane 0 and loads the red blob there instead of adding a
		// piece, so the count stays at the four pieces placed.
		Assert.True(red.Loaded);
		Assert.Equal(4, puzzle.ObjectCount());
		Assert.Equal(Color.Red, puzzle.NextFruitSlot.GetComponentInChildren<BoardObject>().color);
		// A loaded blob takes no second fruit; the fruit stays on it and joins the chain.
		Drop();
		Assert.Equal(5, puzzle.ObjectCount());

		red.SendMessage("OnClick");
		Engine.Run(0.5f);
		// Of the five pieces, the chain removes the two red blobs and the second fruit, leaving
		// the two greens. The green that sat at (1,1) is expected to fall into the gap at (0,1).
		Assert.Equal(2, puzzle.ObjectCount());
		Assert.Same(above, puzzle.GetObject(0, 1));
		Assert.True(puzzle.Score.Score > 0);
		// The fall behind the pop landed, so the turns go on.
		Drop();
		Drop();
		Assert.Equal(Color.Red, puzzle.GetObject(1, 0).color);
		// One turn is counted for each of the four Drop calls in this test.
		Assert.Equal(4, rules.TurnsSinceStart);
	}

	/// <summary>
	/// The dropped yellow fruit goes into lane 0. In the first case it joins the fruits in lanes 4
	/// and 5, a line that wraps round the six lanes. In the second it lands on the two fruits
	/// stacked in lane 0. Either way the yellow at (0,2) is outside the line, so it and the red
	/// fruit remain.
	/// </summary>
	[Theory]
	[InlineData(0, 4, 0, 5)]
	[InlineData(0, 0, 1, 0)]
	public void ThreeFruitsInALinePop(int row1, int column1, int row2, int column2)
	{
		Scene<DefaultGameRules>(Piece(Color.Yellow, true));
		Begin();
		Put(Piece(Color.Yellow, true), row1, column1);
		Put(Piece(Color.Yellow, true), row2, column2);
		Put(Piece(Color.Yellow, true), 0, 2);
		Put(Piece(Color.Red, true), 1, 2);

		Drop();
		Engine.Run(0.3f);
		Assert.Equal(2, puzzle.ObjectCount());
		Assert.Equal(15, puzzle.Score.Score);
	}

	[Fact]
	public void SwipeTurnsTheTowerToTheLaneThePieceLandsIn()
	{
		Scene<DefaultGameRules>(Piece(Color.Red, true));
		Begin();
		// The touch begins at x 400 and moves to x 200 over two frames, then ends. Once the turn
		// settles, the camera should face lane 1, so on the empty board the fruit lands at row 0
		// of lane 1.
		Touch touch = new Touch { position = new Vector2(400, 300), phase = TouchPhase.Began };
		Input.SetTouches(touch);
		Engine.Frame(Engine.FrameTime);
		touch.position.x = 200;
		touch.phase = TouchPhase.Moved;
		Input.SetTouches(touch);
		Engine.Frame(Engine.FrameTime);
		touch.phase = TouchPhase.Ended;
		Input.SetTouches(touch);
		Engine.Run(0.5f);
		Assert.Equal(1, cam.FindClosestLane());

		Drop();
		Assert.NotNull(puzzle.GetObject(0, 1));
		Assert.Equal(1, puzzle.ObjectCount());
	}

	[Fact]
	public void FruitOverAFullColumnEndsTheGame()
	{
		DefaultGameRules rules = Scene<DefaultGameRules>(Piece(Color.Red, true));
		Begin();
		// Fills all five rows of lane 0, alternating green and blue so that no two neighbours
		// share a colour. The red fruit then has no room, and the count stays at the five blobs.
		for (int row = 0; row < 5; row++)
			Put(Piece(row % 2 == 0 ? Color.Green : Color.Blue, false), row, 0);

		Drop();
		Assert.Equal(FailStateNames.FruitOverflow, rules.FailStateCause);
		Assert.Equal(5, puzzle.ObjectCount());
	}

	[Theory]
	[InlineData(0, FailStateNames.NotDetermined)]
	[InlineData(3, FailStateNames.BlobsOverflow)]
	public void NewLinePushesTheStackUp(int blobsInLane, FailStateNames expected)
	{
		DefaultGameRules rules = Scene<DefaultGameRules>(Piece(Color.Red, true));
		// The stack changes every second turn, with the warning one turn ahead. The first Drop
		// only sets MoveUpSoon; the second brings in OneBlobLine's blue blob at (0,0). With three
		// blobs in the lane, that push ends the game with BlobsOverflow. The expected height is
		// capped at 4, the top row index of the five rows.
		rules.turnsPerStackChange = 2;
		rules.stackChangeWarningTurns = 1;
		Begin();
		for (int row = 0; row < blobsInLane; row++)
			Put(Piece(Color.Green, false), row, 0);

		Drop();
		Assert.True(puzzle.MoveUpSoon);
		Assert.Equal(blobsInLane, puzzle.GetHighestOccupiedRow(0));
		Drop();
		Assert.Equal(expected, rules.FailStateCause);
		Assert.Equal(Color.Blue, puzzle.GetObject(0, 0).color);
		Assert.Equal(Mathf.Min(blobsInLane + 2, 4), puzzle.GetHighestOccupiedRow(0));
	}

	[Fact]
	public void LevelsAdvanceWithTurnsAndTheLastOneWins()
	{
		DefaultGameRules rules = Scene<DefaultGameRules>(Piece(Color.Red, true));
		// Each turn raises the level by one: 1 to 2 on the first Drop, 3 on the second and 4 on
		// the third. Reaching maxLevelToWin 4 is a win. The centre texts appear in that order:
		// "Next Wave!", "Last Wave!" and "You Win!".
		rules.levelUpTurns = 1;
		rules.maxLevelToWin = 4;
		Begin();
		Put(Piece(Color.Green, false), 0, 3);

		Drop();
		Assert.Equal(2, puzzle.Level);
		Assert.Null(puzzle.GetObject(0, 3));
		Drop();
		Assert.Equal(FailStateNames.NotDetermined, rules.FailStateCause);
		Drop();
		Assert.Equal(4, puzzle.Level);
		Assert.Equal(FailStateNames.MaxLevelReached, rules.FailStateCause);
		string[] texts = puzzle.Score.centerParent.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
		Assert.Equal(new[] { "Next Wave!", "Last Wave!", "You Win!" }, texts);
	}

	[Fact]
	public void ClockRunsOutWithThePerkTime()
	{
		TimedGameRules rules = Scene<TimedGameRules>(Piece(Color.Red, true));
		// startingTime alone would be used up before the 1.5 s mark. The game going on past it
		// shows the extra second from GetInitialTime is counted. By 2.5 s both have run out, and
		// the display is clamped to "0:00".
		rules.startingTime = 1.0f;
		rules.GetInitialTime = 1.0f;
		Begin();
		Engine.Run(1.5f);
		Assert.Equal(FailStateNames.NotDetermined, rules.FailStateCause);
		Engine.Run(1.0f);
		Assert.Equal(FailStateNames.TimeUp, rules.FailStateCause);
		Assert.Equal(0.0f, rules.TimeRemaining());
		Assert.Equal("0:00", puzzle.Score.timeText.text);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SkullDetonatesUnlessPopped(bool popFirst)
	{
		SurvivalGameRules rules = Scene<SurvivalGameRules>(Piece(Color.Red, true));
		rules.gameObject.AddComponent<CountdownWarningController>();
		Begin();
		GameObject skull = Engine.CreatePrefab("Skull");
		skull.tag = "Countdown";
		skull.AddComponent<CountdownPower>().startingCountdown = 2;
		BoardObject blob = Put(Piece(Color.Green, false), 0, 3);
		// The skull, with a countdown of 2, is loaded onto the green blob at lane 3.
		blob.LoadObject((GameObject)UnityEngine.Object.Instantiate(skull));
		// A tap on the skull's own blob pops nothing; a tap on a loaded blob beside it pops both.
		blob.SendMessage("OnClick");
		Engine.Run(0.3f);
		if (popFirst)
		{
			BoardObject loaded = Put(Piece(Color.Green, false), 0, 4);
			loaded.LoadObject(new GameObject("Loaded"));
			loaded.SendMessage("OnClick");
		}

		// The countdown survives the first turn and runs out on the second, unless the skull was
		// popped beforehand. Popping it also counts it once in NumberSkullsCollected.
		Drop();
		Assert.Equal(FailStateNames.NotDetermined, rules.FailStateCause);
		Drop();
		Assert.Equal(popFirst ? FailStateNames.NotDetermined : FailStateNames.CountdownExpired, rules.FailStateCause);
		Assert.Equal(popFirst ? 1 : 0, Statistics.GetInstance().GetLong(StatNames.NumberSkullsCollected));
	}

	[Fact]
	public void SequenceOfColoursEarnsItsBonus()
	{
		NormalGameRules rules = Scene<NormalGameRules>(Piece(Color.Red, true));
		rules.sequenceBonus = 1000;
		rules.startingLines = 1;
		Begin();
		// With startingLines 1, OneBlobLine puts its blue blob at (0,0) before play starts. A
		// second blue beside it, plus a load on the first, makes a chain whose pop must pay more
		// than sequenceBonus 1000.
		BoardObject blob = puzzle.GetObject(0, 0);
		Put(Piece(Color.Blue, false), 0, 1);
		blob.LoadObject(new GameObject("Loaded"));
		blob.SendMessage("OnClick");
		Engine.Run(0.3f);
		Assert.True(puzzle.Score.Score > 1000);
	}

	[Fact]
	public void ButtonWaitsForItsCooldownThenQueuesItsPiece()
	{
		Scene<DefaultGameRules>(Piece(Color.Red, true));
		GameObject bomb = Piece(Color.Green, true);
		SpawnPieceButton button = new GameObject("Button").AddComponent<SpawnPieceButton>();
		button.turnCooldown = 1;
		button.pieceToSpawn = bomb;
		button.inventoryStat = TransactionalNames.BombCount;
		Give(TransactionalNames.BombCount, 2);
		Begin();

		// The first click falls within the one-turn cooldown, so the first drop is still the red
		// fruit. The click after that turn queues the green bomb behind the red fruit already
		// waiting. Lane 0 then reads red, red, green from the bottom.
		button.SendMessage("OnClick");
		Drop();
		Assert.Equal(Color.Red, puzzle.GetObject(0, 0).color);
		button.SendMessage("OnClick");
		Drop();
		Drop();
		Assert.Equal(new[] { Color.Red, Color.Red, Color.Green }, new[] { 0, 1, 2 }.Select(r => puzzle.GetObject(r, 0).color));
	}

	[Fact]
	public void ASecondQuickplayGameOnTheSameRulesStartsWithNoStars()
	{
		QuickPlayGameRules rules = Scene<QuickPlayGameRules>(Piece(Color.Red, true));
		Begin();
		// A mushroom is counted in the first game. The rules object is then reused by ResetGame,
		// and the count must start again from 0.
		rules.IncrementNumberMushrooms();
		puzzle.ResetGame();
		Begin();
		Assert.Equal(0, rules.GetNumMushrooms());
	}

	[Fact]
	public void LaneHighlightWaitsForTheCamera()
	{
		Scene<DefaultGameRules>(Piece(Color.Red, true));
		// With no camera on the puzzle, LaneHighlight must get through its frames without any
		// recorded exception whose stack trace names it.
		puzzle.mainCamera = null;
		new GameObject("Highlight").AddComponent<LaneHighlight>().puzzle = puzzle;
		Engine.Run(0.1f);
		Assert.DoesNotContain(Engine.Exceptions, e => e.StackTrace.Contains("LaneHighlight"));
	}

	[Fact]
	public void AFrameWithNoTouchesPublishesNone()
	{
		InputManager input = InputManager.Instance;
		input.Reset();
		// One recorded touch is published by the next TouchComplete. A second TouchComplete with
		// nothing recorded publishes no touches, instead of repeating the old one.
		input.RecordTouch(new Vector2(10, 20), InputManager.KeyEventType.Triggered);
		input.TouchComplete();
		Assert.Equal(1, input.GetTouchPointCount());
		input.TouchComplete();
		Assert.Equal(0, input.GetTouchPointCount());
	}

	[Fact]
	public void AnAngleAtItsTargetStaysThere()
	{
		// The current angle equals the target, so neither direction may step the 30 degrees past
		// it.
		Assert.Equal(90.0f, MathfxExt.MoveTowardsAngleDirection(90.0f, 90.0f, 30.0f, true));
		Assert.Equal(90.0f, MathfxExt.MoveTowardsAngleDirection(90.0f, 90.0f, 30.0f, false));
	}

	[Fact]
	public void PoolHandsBackARetiredPiece()
	{
		Scene<DefaultGameRules>(Piece(Color.Red, true));
		GameObject prefab = Piece(Color.Blue, false, "Piece Blue");
		ObjectPool pool = ObjectPoolManager.GetBlobPool();
		BoardObject first = pool.PoolInstantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<BoardObject>();
		// The piece is given a load, a row and a tag before it is retired, so the reused instance
		// can show what is reset (the row goes back to -1) and what is kept (the tag).
		first.LoadObject(new GameObject("Coin") { tag = "Coin" });
		first.Row = 2;
		pool.PoolDestroy(first.gameObject);
		Assert.False(first.gameObject.activeSelf);

		BoardObject again = pool.PoolInstantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<BoardObject>();
		Assert.Same(first, again);
		Assert.True(again.gameObject.activeSelf);
		Assert.Equal(-1, again.Row);
		Assert.Equal("Piece Blue", again.tag);
	}

	[Theory]
	[InlineData(GameFlowController.GameModeType.Normal, "HighScore", "RecentHighScore", "NormalGamesPlayed")]
	[InlineData(GameFlowController.GameModeType.Easy, "HighScoreEasy", "RecentHighScoreEasy", "EasyGamesPlayed")]
	[InlineData(GameFlowController.GameModeType.Timed, "HighScoreTimed", "RecentHighScoreTimed", "TimedGamesPlayed")]
	[InlineData(GameFlowController.GameModeType.Zen, "HighScoreZen", "RecentHighScoreZen", "ZenGamesPlayed")]
	[InlineData(GameFlowController.GameModeType.Cupcake, "HighScoreCupcake", "RecentHighScoreCupcake", "CupcakeGamesPlayed")]
	public void HighAndWeeklyScoresAreKeptPerMode(GameFlowController.GameModeType mode, string high, string weekly, string played)
	{
		DefaultGameRules rules = Scene<DefaultGameRules>(Piece(Color.Red, true));
		GameFlowController.GetInstance().SetMode(mode);
		Statistics stats = Statistics.GetInstance();

		// A lower score (300) keeps 500 both as the all-time best and as the weekly best, and the
		// weekly timestamp falls in the current term.
		rules.SaveHighScore(500);
		rules.SaveHighScore(300);
		Assert.Equal(500, stats.GetLongByString(high));
		Assert.Equal(500, rules.GetWeeklyHighScore());
		Assert.True(stats.GetLongByString(weekly + "Timestamp") >= LeaderboardManager.CurrentTermStart());

		// A weekly best from an earlier week gives way to any score.
		stats.RecordByString(weekly + "Timestamp", 1);
		rules.SaveHighScore(200);
		Assert.Equal(200, stats.GetLongByString(weekly));
		Assert.Equal(500, rules.GetHighScore());

		// One game played raises both the count for this mode's own key and the total, each to 1.
		rules.IncrementGamesPlayed();
		Assert.Equal(1, stats.GetLongByString(played));
		Assert.Equal(1, stats.GetLong(StatNames.TotalGamesPlayed));
	}
}
