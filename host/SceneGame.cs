using System.Collections.Generic;
using UnityEngine;
using BoardColor = BoardObject.BoardColor;

/// <summary>
/// The game part: the rest of the HUD, the pieces and the specials loaded onto blobs, each mode's
/// prefab (rules with their line spawner, and the falling-fruit spawner), the tutorial's game, the
/// power-up buttons and perks PowerupManager places, the game setup screen with its mode list, the
/// area select screen, and the game over screen's results.
/// </summary>
public partial class Scene
{
	public GameObject RainbowFruit;

	private const int FruitColours = 7;
	// Blobs and fruit in BoardColor order (the seven colours every area has), the bomb, and the
	// specials line spawners and injectors load onto blobs.
	private GameObject[] blobs, fruits;
	private GameObject bomb, coin, clock, tnt, lightning, mushroom, cupcake, skull, star;
	private GameObject scorePopup;
	private readonly List<PowerupButtonAssignments> powerupButtons = new List<PowerupButtonAssignments>();

	private void BuildGame()
	{
		// A quarter-screen swipe turns the tower one lane.
		GameCamera.degreesPerPixel = 45.0f / (Screen.width * 0.25f);
		Game.boardShiftDelay = 0.3f;
		Game.explosionStepDelay = 0.05f;
		Game.explodeAllOfColorDelay = 0.1f;
		Game.delayBeforeGameEnd = 1.0f;
		Game.delayForVictoryExplosion = 1.0f;
		BuildHud();
		BuildPieces();
		BuildModes();
		BuildPowerups();
		BuildSetup();
		BuildGameOver();
	}

	private void BuildHud()
	{
		Score.scoreCountUpIncrement = 0.1f;
		Score.readySetGoHoldTime = 0.5f;
		// The clock text's colour pulse as time runs low.
		Score.timeText.gameObject.AddComponent<TweenColor>();
		Score.coinScaler = Score.coinText.gameObject.AddComponent<TweenScale>();
		Score.numberClocksScaler = Score.numberClocksText.gameObject.AddComponent<TweenScale>();
		Score.shapeBonusScale = Score.easyModeText.gameObject.AddComponent<TweenScale>();
		Score.skullHudScale = Score.skullModeHud.AddComponent<TweenScale>();
		Score.skullHudCountScale = Score.skullText.gameObject.AddComponent<TweenScale>();
		Score.skullHudColor = Score.skullText.gameObject.AddComponent<TweenColor>();
		Score.countdownMostDangerousSkull = Label(Score.skullModeWarning, "Countdown");
		Score.countdownMostDangerousSkull2 = Label(Score.skullModeWarning2, "Countdown");
		Score.countdownStarNotice = Label(Score.starNotice, "Countdown");
		Score.countdownStarNotice2 = Label(Score.starNotice2, "Countdown");
		Score.completeScale = Score.normalModeText.gameObject.AddComponent<TweenScale>();
		Score.normalModeShapeBonusCount = Label(Score.normalModeHud, "Shapes");
		Score.normalModeShapeScale = Score.normalModeShapeBonusCount.gameObject.AddComponent<TweenScale>();
		Score.normalDoor = Score.normalModeHud.AddComponent<Animation>();
		// The colour sequence: a blob and its highlight per step, found by name when the HUD shows.
		Score.normalModeHighlights = new UISprite[4];
		for (int i = 0; i < Score.normalModeHighlights.Length; i++)
		{
			GameObject root = Child(Score.normalModeHud, "Normal Blob Root " + (i + 1));
			root.AddComponent<TweenScale>();
			Child<UISprite>(root, "Normal Blob " + (i + 1)).gameObject.AddComponent<TweenColor>();
			Score.normalModeHighlights[i] = Child<UISprite>(root, "Highlight");
		}
		Score.quickplayStarsCollected = Label(Score.quickplayModeHud, "Stars");
		Score.quickplayHudScale = Score.quickplayModeHud.AddComponent<TweenScale>();
		Score.fungusModeMushroomsCollected = Label(Score.fungusModeHud, "Mushrooms");
		Score.fungusHudScale = Score.fungusModeHud.AddComponent<TweenScale>();
		Score.cupcakesCollected = Label(Score.cupcakeModeHud, "Cupcakes");
		Score.cupcakeHudScale = Score.cupcakeModeHud.AddComponent<TweenScale>();
		Score.fruitSmashHammer.AddComponent<Animation>().clip = AnimClip("smash", 0.3f);
		Score.freezeDropCap = Prefab("Freeze Drop Cap");
		Score.freezeDropSnow = Prefab("Freeze Drop Snow");
		Score.whiteColor = Score.moonColor = new Color32(255, 255, 255, 255);
		Score.redColor = new Color32(255, 60, 60, 255);
		Score.orangeColor = new Color32(255, 150, 40, 255);
		Score.yellowColor = new Color32(255, 230, 60, 255);
		Score.greenColor = new Color32(80, 220, 80, 255);
		Score.blueColor = new Color32(70, 140, 255, 255);
		Score.purpleColor = new Color32(170, 90, 230, 255);
		Score.pinkColor = new Color32(255, 130, 200, 255);
		Score.brownColor = new Color32(150, 100, 60, 255);
		Score.turquoiseColor = new Color32(60, 220, 210, 255);

		// The pop-up that adds a bonus's score as it shows (shape bonuses, cupcakes).
		scorePopup = Prefab("Score Popup");
		scorePopup.layer = UILayer;
		SpawnScoreAfterSeconds popup = scorePopup.AddComponent<SpawnScoreAfterSeconds>();
		popup.mainText = Child<UILabel>(scorePopup, "Text");
		popup.scoreText = Score.scoreAdded;
		popup.timeToSpawnText = 0.3f;
		scorePopup.AddComponent<ZoomOut>().timerStart = 1.0f;
	}

	private void BuildPieces()
	{
		blobs = new GameObject[FruitColours];
		fruits = new GameObject[FruitColours];
		for (int i = 0; i < FruitColours; i++)
		{
			BoardColor color = (BoardColor)i;
			blobs[i] = Piece(color + " Blob", color, false, "Piece " + color);
			fruits[i] = Piece(color + " Fruit", color, true, "Fruit");
		}
		RainbowFruit = Piece("Rainbow Fruit", BoardColor.Any, true, "Fruit");

		// The coconut bomb: a blob that takes it blows up its colour; left on its own it blows up
		// its neighbours a few turns after it lands.
		bomb = Piece("Coconut Bomb", BoardColor.Any, true, "Bomb");
		BombPower power = bomb.AddComponent<BombPower>();
		power.bombType = BombPower.BombType.ColorMatch;
		power.explosionRadius = 1;
		power.explosionRadiusIncrease3 = power.explosionRadiusIncrease4 = 1;
		power.explosionRadiusIncrease5 = 2;
		power.turnsToExplode = 3;
		power.initialBlinkSpeedInSeconds = 0.4f;
		power.blinkColor1 = Color.red;
		power.blinkColor2 = Color.white;
		power.bombRenderer = bomb.AddComponent<MeshRenderer>();
		power.bombRenderer.sharedMaterial = Material("Coconut");
		power.stat = TransactionalNames.BombUpgrade;
		power.explodeSFX = Clip("Bomb");
		power.warningSFX = Clip("Bomb Warning");
		power.cameraShakeParameters = Shake();
		power.blobPopEffects = new SpecialPower.BlobPopEffect[0];

		CoinPower coins = Special<CoinPower>("Coin", "Coin");
		coins.coinValue = 5;
		coins.deathFX = new GameObject[0];
		coin = coins.gameObject;
		ClockPower time = Special<ClockPower>("Clock", "Clock");
		time.timeValue = 5.0f;
		clock = time.gameObject;
		TNTPower blast = Special<TNTPower>("TNT", "TNT");
		blast.explosionRadius = 1;
		blast.explosionIncrease3 = blast.explosionIncrease4 = 1;
		blast.explosionIncrease5 = 2;
		blast.stat = TransactionalNames.TNTUpgrade;
		blast.deathFX = new GameObject[0];
		blast.explodeSFX = Clip("TNT");
		blast.cameraShakeParameters = Shake();
		tnt = blast.gameObject;
		LightningPower strike = Special<LightningPower>("Lightning", "Lightning");
		strike.deathFX = new[] { new SpecialPower.BlobPopEffect { color = BoardColor.Any, fxPrefab = Prefab("Lightning Strike") } };
		strike.particleTint = new LightningPower.ColorTint[0];
		strike.explodeSFX = Clip("Thunder");
		lightning = strike.gameObject;
		mushroom = Special<BlockerPower>("Mushroom", "Mushroom").gameObject;
		CupcakePower sweet = Special<CupcakePower>("Cupcake", "Cupcake");
		sweet.deathFX = new GameObject[0];
		sweet.scorePrefab = scorePopup;
		cupcake = sweet.gameObject;
		CountdownPower countdown = Special<CountdownPower>("Skull", "Countdown");
		countdown.startingCountdown = 8;
		countdown.worth = 50;
		skull = countdown.gameObject;
		BonusCountdownPower bonus = Special<BonusCountdownPower>("Star", "BonusCountdown");
		bonus.startingCountdown = 6;
		star = bonus.gameObject;
	}

	private static GameObject Piece(string name, BoardColor color, bool fruit, string tag)
	{
		GameObject piece = Prefab(name);
		piece.tag = tag;
		piece.AddComponent<BoxCollider>();
		BoardObject board = piece.AddComponent<BoardObject>();
		// About five seconds from the drop height to the bottom, time for a few typed turns.
		board.fallSpeed = 2.0f;
		board.color = color;
		board.isFruit = fruit;
		return piece;
	}

	/// <summary>A special loaded onto a blob; its tag passes to the blob, which tag searches find.</summary>
	private static T Special<T>(string name, string tag) where T : SpecialPower
	{
		GameObject prefab = Prefab(name);
		prefab.tag = tag;
		T power = prefab.AddComponent<T>();
		power.blobPopEffects = new SpecialPower.BlobPopEffect[0];
		return power;
	}

	private static CameraShakeParameters Shake()
	{
		return new CameraShakeParameters(1.0f, 1.0f, 0.05f, 4);
	}

	private void BuildModes()
	{
		Mode<DefaultGameRules>("Easy Mode", ref Flow.easyModePrefab, 20, 25, 8, Spawn(coin, 2), Spawn(tnt, 1), Spawn(lightning, 1));
		NormalGameRules normal = Mode<NormalGameRules>("Expert Mode", ref Flow.normalModePrefab, 20, 25, 5, Spawn(coin, 2), Spawn(tnt, 1), Spawn(lightning, 1));
		normal.sequenceBonus = 2500;
		PieceSpawnRules clocks = Spawn(clock, 3);
		clocks.spawnMoreWhenTimeIsRunningOut = true;
		clocks.timeRunningOutSeconds = 20.0f;
		clocks.timeRunningOutCountPerRow = 1.0f;
		clocks.maximumPerRow = 2.0f;
		TimedGameRules timed = Mode<TimedGameRules>("Timed Mode", ref Flow.timedModePrefab, 20, 25, 6, Spawn(coin, 2), clocks);
		timed.startingTime = 120.0f;
		timed.timeToStartFlashing = 10;

		// Skulls: two at the start, then one every four to seven turns; the warning controller
		// watches the one closest to going off.
		SurvivalGameRules survival = Mode<SurvivalGameRules>("Skull Mode", ref Flow.survivalModePrefab, 20, 25, 6, Spawn(coin, 2), Spawn(tnt, 1));
		survival.maxSkullWorth = 5000;
		survival.skullCountToShowWarning = 3;
		CountdownWarningController warning = survival.gameObject.AddComponent<CountdownWarningController>();
		warning.warning3 = Clip("Skull 3");
		warning.warning2 = Clip("Skull 2");
		warning.warning1 = Clip("Skull 1");
		warning.warning0 = Clip("Skull 0");
		BlobInjector injector = survival.gameObject.AddComponent<BlobInjector>();
		injector.prefabToInject = skull;
		injector.numberToSpawnOnStartup = 2;
		injector.minTurnsBeforeInjection = 4;
		injector.maxTurnsBeforeInjection = 8;

		Mode<DefaultGameRules>("Zen Mode", ref Flow.zenModePrefab, 0, 2, 10, Spawn(coin, 2));
		// Quickplay: a set number of fruit, each dropped by the player (its pieces stay frozen
		// until swiped down); stars counting down on blobs pay when popped in time.
		QuickPlayGameRules quickplay = Mode<QuickPlayGameRules>("Quickplay Mode", ref Flow.quickplayModePrefab, 100, 2, 6, Spawn(coin, 2), Spawn(star, 3));
		quickplay.startingDropSpeedIncrease = 1.0f;
		quickplay.startingMushroomWorth = 500;
		quickplay.gameObject.AddComponent<CountdownStarController>();
		FungusGameRules fungus = Mode<FungusGameRules>("Fungus Mode", ref Flow.fungusModePrefab, 20, 25, 6, Spawn(coin, 2), Spawn(mushroom, 3));
		fungus.startingMushroomWorth = 250;
		CupcakeGameRules sweets = Mode<CupcakeGameRules>("Cupcake Mode", ref Flow.cupcakeModePrefab, 20, 25, 6, Spawn(coin, 2), Spawn(cupcake, 3));
		sweets.startingCupcakeWorth = 250;

		// The tutorial's game: two lines, no new ones, won by the second level after eight fruit.
		GameMode tutorial = TutorialModePrefab.GetComponent<GameMode>();
		Rules((DefaultGameRules)tutorial.rules, 8, 2, 0, null);
		((DefaultGameRules)tutorial.rules).startingLines = 2;
		Fruit((DefaultSpawner)tutorial.fruitSpawner);
	}

	private static PieceSpawnRules Spawn(GameObject special, float inStack)
	{
		return new PieceSpawnRules { objectsToSpawn = new[] { new LevelDependentPieces { piece = special } }, idealCountInStack = inStack, idealCountPerRow = 1.0f, maximumPerRow = 1.0f };
	}

	/// <summary>A mode prefab: its rules (with their line spawner) and its fruit spawner.</summary>
	private T Mode<T>(string name, ref GameObject prefab, int levelUpTurns, int maxLevel, int stackTurns, params PieceSpawnRules[] specials) where T : DefaultGameRules
	{
		prefab = Prefab(name);
		GameMode mode = prefab.AddComponent<GameMode>();
		T rules = Child<T>(prefab, "Rules");
		mode.rules = rules;
		Rules(rules, levelUpTurns, maxLevel, stackTurns, specials);
		mode.fruitSpawner = Fruit(Child<DefaultSpawner>(prefab, "Spawner"));
		// Each game's TNT upgrade level raises what a TNT pop scores, on the rules the mode starts.
		TNTUpgrade tntScore = prefab.AddComponent<TNTUpgrade>();
		tntScore.TNTScoreMultiplierIncrease2 = 1.25f;
		tntScore.TNTScoreMultiplierIncrease3 = 1.5f;
		tntScore.TNTScoreMultiplierIncrease4 = 1.75f;
		tntScore.TNTScoreMultiplierIncrease5 = 2.0f;
		tntScore.TNTScoreIncrement2 = 50;
		tntScore.TNTScoreIncrement3 = 100;
		tntScore.TNTScoreIncrement4 = 150;
		tntScore.TNTScoreIncrement5 = 200;
		return rules;
	}

	private void Rules(DefaultGameRules rules, int levelUpTurns, int maxLevel, int stackTurns, PieceSpawnRules[] specials)
	{
		rules.levelUpTurns = levelUpTurns;
		rules.maxLevelToWin = maxLevel;
		rules.turnsPerStackChange = stackTurns;
		rules.stackChangeWarningTurns = 2;
		rules.startingLines = 3;
		rules.urgentRows = 2;
		rules.scoreChainIncrement = rules.fruitChainIncrement = 10;
		rules.scoreChainMax = rules.fruitChainMax = 100;
		rules.fruitOnlyChainValue = 25;
		rules.bonusForFullObjects = 50;
		rules.bombScoreIntial = rules.TNTScoreInitial = 100;
		rules.bombScoreMultiplier = rules.TNTScoreMultiplier = 1.5f;
		rules.lucky7Score = 7000;
		rules.sixStringScore = 6000;
		rules.magicEightScore = 8000;
		rules.blackJackScore = 21000;
		rules.coconutEmergencySpeedFactor = 0.3f;
		rules.bonusTextObject = scorePopup;
		rules.shapeBonusSFX = Clip("Shape Bonus");
		rules.gameOverSFX = Clip("Game Over");
		if (specials == null)
		{
			rules.Spawner = rules.gameObject.AddComponent<LineSpawner>();
		}
		else
		{
			LineSpawnerNormal spawner = rules.gameObject.AddComponent<LineSpawnerNormal>();
			spawner.levelDependedntPieces = new LevelDependentPieces[0];
			spawner.specialPieces = specials;
			rules.Spawner = spawner;
		}
		rules.Spawner.pieces = new List<GameObject>(blobs);
	}

	// The seven fruit and, now and then, a rainbow one, starting two rows above the top.
	private DefaultSpawner Fruit(DefaultSpawner spawner)
	{
		spawner.dropHeight = Game.rowSize * (Game.rowCount + 1);
		List<DefaultSpawner.SpecialObject> fruit = new List<DefaultSpawner.SpecialObject>();
		foreach (GameObject piece in fruits)
			fruit.Add(new DefaultSpawner.SpecialObject { objectToSpawn = piece, spawnLikelihood = 1.0f });
		fruit.Add(new DefaultSpawner.SpecialObject { objectToSpawn = RainbowFruit, spawnLikelihood = 0.1f });
		spawner.specialObjects = fruit.ToArray();
		return spawner;
	}

	private void BuildPowerups()
	{
		SpawnPieceButton drop = PowerupButton<SpawnPieceButton>("Bomb", TransactionalNames.BombUpgrade, 3);
		drop.pieceToSpawn = bomb;
		drop.stat = TransactionalNames.BombUpgrade;
		drop.bombScoreMultiplierIncrease1 = 1.0f;
		drop.bombScoreMultiplierIncrease2 = 1.25f;
		drop.bombScoreMultiplierIncrease3 = 1.5f;
		drop.bombScoreMultiplierIncrease4 = 1.75f;
		drop.bombScoreMultiplierIncrease5 = 2.0f;
		drop.bombScoreIncrement2 = drop.bombScoreIncrement3 = 50;
		drop.bombScoreIncrement4 = drop.bombScoreIncrement5 = 100;
		FruitSmasherButton smasher = PowerupButton<FruitSmasherButton>("Fruit Smasher", TransactionalNames.FruitSmasherUpgrade, 3);
		smasher.numberOfFruitCollected1 = 2;
		smasher.numberOfFruitCollected2 = 3;
		smasher.numberOfFruitCollected3 = 4;
		smasher.numberOfFruitCollected4 = 5;
		smasher.numberOfFruitCollected5 = 6;
		smasher.fruitSmashFX = Prefab("Fruit Smash");
		smasher.fruitSmashSFX = Clip("Smash");
		smasher.timeBeforeSmashFX = smasher.hammerDownTime = 0.3f;
		NukeButton nuke = PowerupButton<NukeButton>("Nuke", TransactionalNames.NukeUpgrade, 5);
		nuke.nukeScore1 = 1000;
		nuke.nukeScore2 = 1500;
		nuke.nukeScore3 = 2000;
		nuke.nukeScore4 = 2500;
		nuke.nukeScore5 = 3000;
		nuke.cameraShakeParameters = Shake();
		ClockMagnetButton magnet = PowerupButton<ClockMagnetButton>("Clock Magnet", TransactionalNames.ClockMagnetUpgrade, 3);
		magnet.numberOfClocksCollected1 = 2;
		magnet.numberOfClocksCollected2 = 3;
		magnet.numberOfClocksCollected3 = 4;
		magnet.numberOfClocksCollected4 = 5;
		magnet.numberOfClocksCollected5 = 6;
		DestroyCountdownButton skulls = PowerupButton<DestroyCountdownButton>("Skull Smasher", TransactionalNames.CountdownDestroyUpgrade, 3);
		skulls.numToDestroy1 = 1;
		skulls.numToDestroy2 = skulls.numToDestroy3 = 2;
		skulls.numToDestroy4 = skulls.numToDestroy5 = 3;
		ForcefieldButton barrier = PowerupButton<ForcefieldButton>("Barrier", TransactionalNames.ForcefieldUpgrade, 5);
		barrier.stat = TransactionalNames.ForcefieldUpgrade;
		barrier.rowsFromTop1 = barrier.rowsFromTop2 = 1;
		barrier.rowsFromTop3 = barrier.rowsFromTop4 = barrier.rowsFromTop5 = 2;
		barrier.numberLastingTurns1 = 3;
		barrier.numberLastingTurns2 = 4;
		barrier.numberLastingTurns3 = 5;
		barrier.numberLastingTurns4 = 6;
		barrier.numberLastingTurns5 = 8;
		barrier.forcefield = Prefab("Barrier Field");
		ForceField field = barrier.forcefield.AddComponent<ForceField>();
		field.spawnFX = Prefab("Barrier Up");
		field.deathFX = Prefab("Barrier Down");
		field.animator = barrier.forcefield.AddComponent<Animation>();
		field.animator.clips = new[] { AnimClip("create", 0.5f), AnimClip("rumble", 0.5f) };
		field.animator.clip = AnimClip("destroy", 0.5f);
		field.barrierUpSFX = Clip("Barrier Up");
		field.barrierDownSFX = Clip("Barrier Down");
		Label(barrier.forcefield, "Label", "Barrier Field");

		Powerups.powerupButtons = powerupButtons.ToArray();
		Powerups.normalPowerups = Powerups.fungusPowerups = new[] { TransactionalNames.BombUpgrade, TransactionalNames.FruitSmasherUpgrade, TransactionalNames.NukeUpgrade, TransactionalNames.ForcefieldUpgrade };
		Powerups.timedPowerups = new[] { TransactionalNames.BombUpgrade, TransactionalNames.FruitSmasherUpgrade, TransactionalNames.ClockMagnetUpgrade, TransactionalNames.NukeUpgrade };
		Powerups.skullPowerups = new[] { TransactionalNames.BombUpgrade, TransactionalNames.CountdownDestroyUpgrade, TransactionalNames.NukeUpgrade, TransactionalNames.ForcefieldUpgrade };
		Label(Powerups.lockedPowerup, "Label", "Locked");

		// The freeze drop: spends one to stop the falling fruit for the rest of the game, or offers
		// more from the pause menu when none are left. The button removes its parent.
		GameObject freeze = Button(Powerups.buyFreezeDrop, "Button", "Freeze Drop");
		BuyFreezeDrop buy = freeze.AddComponent<BuyFreezeDrop>();
		buy.amountOfDropsLabel = Label(freeze, "Amount");
		buy.tween = freeze.AddComponent<TweenScale>();
		buy.tween.duration = 0.3f;
		buy.timeLeftSlider = Child<UISlider>(freeze, "Time Left");
		buy.aliveTime = 10.0f;
		buy.delayAfterPressTime = 0.3f;
		buy.activateSFX = Clip("Freeze");
		// The first game's freeze drop lesson pauses the game, points at the button and explains it
		// in the popup window.
		Powerups.buyFreezeDrop.AddComponent<TutorialFreezeDrop>().pointingFinger = Prefab("Pointing Finger");
		PopupWindow window = Root("Popup Window").AddComponent<PopupWindow>();
		window.panel = Root("Tutorial Popup", false);
		window.instructionText = Label(window.panel, "Text");
		window.button = Button<ClosePopupTutorial>(window.panel, "OK", "OK").gameObject;

		// Perks, made for each game while owned.
		ChainBoosterPowerup chain = Perk<ChainBoosterPowerup>("Chain Booster", TransactionalNames.ChainBoosterPerk);
		chain.stat = TransactionalNames.ChainBoosterPerk;
		chain.chainBonus1 = 1.25f;
		chain.chainBonus2 = 1.5f;
		chain.chainBonus3 = 1.75f;
		chain.chainBonus4 = 2.0f;
		chain.chainBonus5 = 2.5f;
		AddTimePerk time = Perk<AddTimePerk>("Quicker Clocks", TransactionalNames.QuickerClocksPerk);
		time.stat = TransactionalNames.QuickerClocksPerk;
		time.timeAdded1 = 10;
		time.timeAdded2 = 20;
		time.timeAdded3 = 30;
		time.timeAdded4 = 45;
		time.timeAdded5 = 60;
		AddBonusCountdownPerk stars = Perk<AddBonusCountdownPerk>("Promote Stars", TransactionalNames.PromoteSkullsPerk);
		stars.stat = TransactionalNames.PromoteSkullsPerk;
		stars.amountAdded1 = 1;
		stars.amountAdded2 = 2;
		stars.amountAdded3 = 3;
		stars.amountAdded4 = 4;
		stars.amountAdded5 = 5;
		IncreaseFruitSpawnProbability rainbow = Perk<IncreaseFruitSpawnProbability>("More Rainbows", TransactionalNames.FruitSpawnPerk);
		rainbow.stat = TransactionalNames.FruitSpawnPerk;
		rainbow.boardObject = new[] { RainbowFruit };
		rainbow.upgrade1 = 0.1f;
		rainbow.upgrade2 = 0.2f;
		rainbow.upgrade3 = 0.3f;
		rainbow.upgrade4 = 0.4f;
		rainbow.upgrade5 = 0.5f;
		// TNT upgrades also bring more TNT into each stack.
		IncreaseSpawnProbability tnt = Perk<IncreaseSpawnProbability>("More TNT", TransactionalNames.TNTUpgrade);
		tnt.stat = TransactionalNames.TNTUpgrade;
		tnt.tagToAdjust = "TNT";
		tnt.fieldToAdjust = IncreaseSpawnProbability.AdjustmentType.IdealCountInStack;
		tnt.upgrade1 = 2.0f;
		tnt.upgrade2 = 3.0f;
		tnt.upgrade3 = 4.0f;
		tnt.upgrade4 = 5.0f;
		tnt.upgrade5 = 6.0f;
	}

	private T PowerupButton<T>(string name, TransactionalNames stat, int cooldown) where T : ButtonBehavior
	{
		GameObject prefab = Prefab(name);
		prefab.AddComponent<BoxCollider>();
		Label(prefab, "Label", name);
		T button = prefab.AddComponent<T>();
		button.turnCooldown = cooldown;
		// Each use spends one of the stock the store table pairs with the upgrade; the button shows it.
		button.inventoryStat = (TransactionalNames)System.Array.Find(powerups, p => (TransactionalNames)p[1] == stat)[2];
		ShowInventoryAmount count = prefab.AddComponent<ShowInventoryAmount>();
		count.stat = stat;
		count.statCount = button.inventoryStat;
		count.amount = Label(prefab, "Count");
		powerupButtons.Add(new PowerupButtonAssignments { powerupStat = stat, powerupButton = prefab });
		return button;
	}

	private T Perk<T>(string name, TransactionalNames stat) where T : MonoBehaviour
	{
		GameObject prefab = Prefab(name);
		List<PowerupPerkDistributor> perks = new List<PowerupPerkDistributor>(Powerups.powerupPerkList);
		perks.Add(new PowerupPerkDistributor { perkStat = stat, powerupPerk = prefab });
		Powerups.powerupPerkList = perks.ToArray();
		return prefab.AddComponent<T>();
	}

	private void BuildSetup()
	{
		// The modes in a strip on Game Setup: a click selects one (and sets the mode); Play spends a
		// token on the way to the area select, whose Play starts the game. Expert (the normal rules)
		// stays locked, its name unknown, until its unlock is earned.
		ScrollingPanel panel = Child<ScrollingPanel>(GameSetupScreen, "Modes");
		UILabel title = Label(GameSetupScreen, "Title");
		UILabel description = Label(GameSetupScreen, "Description");
		GoToMenuViaToken play = Button<GoToMenuViaToken>(GameSetupScreen, "Play", "Play");
		play.targetMenu = StateSelectScreen;
		play.tokenManager = Tokens.gameObject.AddComponent<TokenManager>();
		play.spendToken = true;
		GameObject locked = Label(GameSetupScreen, "Locked", "Locked").gameObject;
		Button<GoToGameViaToken>(StateSelectScreen, "Play", "Play");
		string[] names = { "Easy", "Expert", "Timed", "Skulls", "Zen", "Quickplay", "Fungus", "Cupcake" };
		string[] setters = { "SetEasyMode", "SetNormalMode", "SetTimedMode", "SetSurvivalMode", "SetZenMode", "SetQuickplayMode", "SetFungusMode", "SetCupcakeMode" };
		StatNames[] best = { StatNames.HighScoreEasy, StatNames.HighScore, StatNames.HighScoreTimed, StatNames.HighScoreCountdown,
			StatNames.HighScoreZen, StatNames.HighScoreQuickplay, StatNames.HighScoreFungus, StatNames.HighScoreCupcake };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject item = Button(panel.gameObject, names[i], names[i]);
			item.transform.localPosition = new Vector3(panel.childSpacing * i, 0, 0);
			item.AddComponent<ScrollingPanelContents>();
			SetupSelectItem select = item.AddComponent<SetupSelectItem>();
			select.title = names[i] + "Title";
			select.description = names[i] + "Description";
			select.titleLabel = title;
			select.descriptionLabel = description;
			select.nextButton = play.gameObject;
			select.disabledNextButton = locked;
			select.scrollingPanel = panel;
			SendMessageOnSelection send = item.AddComponent<SendMessageOnSelection>();
			send.functionName = setters[i];
			send.target = Flow.gameObject;
			// Play goes on with whichever mode is selected.
			send = item.AddComponent<SendMessageOnSelection>();
			send.functionName = "Selected";
			send.target = play.gameObject;
			// Game Setup opens on the mode last set, which GameFlowController saves under "lastGameMode".
			ScrollingSelectionItem saved = item.AddComponent<ScrollingSelectionItem>();
			saved.savedStorageKey = "lastGameMode";
			saved.savedStorageValue = setters[i].Replace("Set", "").Replace("Mode", "");
			DisplayStat stat = Child<DisplayStat>(item, "Best");
			stat.stat = best[i];
			stat.titleLabel = Label(stat.gameObject, "Title");
			stat.amountLabel = Label(stat.gameObject, "Amount");
		}
		// Timed and Skulls wait for their unlocks too (the progression's table).
		foreach (KeyValuePair<string, BooleanStore.BooleanName> lockedMode in new Dictionary<string, BooleanStore.BooleanName> {
			{ "Expert", BooleanStore.BooleanName.NormalModeUnlocked }, { "Timed", BooleanStore.BooleanName.TimedModeUnlocked },
			{ "Skulls", BooleanStore.BooleanName.SurvivalModeUnlocked } })
		{
			SetupSelectItem item = panel.transform.Find(lockedMode.Key).GetComponent<SetupSelectItem>();
			item.lockObject = Child(item.gameObject, "Lock");
			item.lockFlag = lockedMode.Value;
		}
		GameObject expert = panel.transform.Find("Expert").gameObject;
		SetupSelectItem expertItem = expert.GetComponent<SetupSelectItem>();
		UnlockWithProgression unlock = expert.AddComponent<UnlockWithProgression>();
		unlock.unlockedItem = BooleanStore.BooleanName.NormalModeUnlocked;
		unlock.labelKey = "ExpertTitle";
		unlock.lockedGameObject = expertItem.lockObject;
		unlock.unlockedGameObject = Child(expert, "Unlocked");
		unlock.showlockedExtrasOnSelection = new GameObject[0];
		unlock.areaName = expert.transform.Find("Label").GetComponent<UILabel>();
		// Expert opens after a game of Easy.
		List<UnlockObject> unlocks = new List<UnlockObject>(Unlocks.unlocks);
		UnlockParameters playEasy = new UnlockParameters { stat = StatNames.EasyGamesPlayed, statParameters = 1, unlockVerbString = "UnlockExpert", hideNotification = true };
		unlocks.Add(new UnlockObject { statString = "ExpertTitle", unlock = BooleanStore.BooleanName.NormalModeUnlocked, unlockParameters = new[] { playEasy },
			alternateUnlockParameters = new UnlockParameters[0], unlockRewards = new UnlockRewards[0] });
		Unlocks.unlocks = unlocks.ToArray();

		// The player's rank, and the areas to play in.
		ShowRank rank = Child<ShowRank>(GameSetupScreen, "Rank");
		rank.rankText = Label(rank.gameObject, "Text");
		rank.rankSlider = Child<UISlider>(rank.gameObject, "Bar");
		foreach (string area in new[] { "Island", "Desert", "Arctic", "Swamp", "Forest", "Moon", "Candy", "WukArea" })
		{
			UIButtonMessage set = Button<UIButtonMessage>(StateSelectScreen, area, area);
			set.target = Levels.gameObject;
			set.functionName = "Set" + area;
		}

		// A "New!" marker on each mode and area that unlocks, from its unlock until the item is
		// clicked or tried from its unlock popup. Areas are found by the message their button sends;
		// each shows its name from the text once unlocked (the island is open from the start).
		NewMarker(expert, "NormalMode");
		NewMarker(panel.transform.Find("Timed").gameObject, "TimedMode");
		NewMarker(panel.transform.Find("Skulls").gameObject, "SurvivalMode");
		Dictionary<string, string> areaFlags = new Dictionary<string, string> { { "SetDesert", "Desert" }, { "SetArctic", "Arctic" },
			{ "SetSwamp", "Swamp" }, { "SetForest", "Forest" }, { "SetMoon", "MoonArea" }, { "SetCandy", "Candyland" }, { "SetWukArea", "WukArea" } };
		foreach (UIButtonMessage area in StateSelectScreen.GetComponentsInChildren<UIButtonMessage>(true))
			if (areaFlags.ContainsKey(area.functionName))
			{
				UnlockWithProgression named = NewMarker(area.gameObject, areaFlags[area.functionName]);
				named.labelKey = areaFlags[area.functionName] + "Unlocked";
				named.areaName = area.transform.Find("Label").GetComponent<UILabel>();
			}

		// A development build can give itself power-ups, perks, freeze drops and coins.
		if (!Debug.isDebugBuild)
			return;
		GameObject dev = Child(GameSetupScreen, "Dev");
		foreach (TransactionalNames owned in new[] { TransactionalNames.BombUpgrade, TransactionalNames.FruitSmasherUpgrade, TransactionalNames.NukeUpgrade,
			TransactionalNames.ClockMagnetUpgrade, TransactionalNames.CountdownDestroyUpgrade, TransactionalNames.ForcefieldUpgrade, TransactionalNames.TNTUpgrade,
			TransactionalNames.ChainBoosterPerk, TransactionalNames.QuickerClocksPerk, TransactionalNames.PromoteSkullsPerk, TransactionalNames.FruitSpawnPerk,
			TransactionalNames.FreezeDropCount, TransactionalNames.CoinCount })
		{
			DebugAddTransaction add = Button<DebugAddTransaction>(dev, owned.ToString(), "+" + owned);
			add.stat = owned;
			add.amount = owned == TransactionalNames.CoinCount ? 1000 : 1;
		}
	}

	/// <summary>The "New!" marker on an item whose flags are named NAMEUnlocked and NAMEClicked: it
	/// shows with the item's unlocked art and goes once the clicked flag is set.</summary>
	private static UnlockWithProgression NewMarker(GameObject item, string flags)
	{
		UnlockWithProgression unlock = item.GetComponent<UnlockWithProgression>();
		if (unlock == null)
		{
			unlock = item.AddComponent<UnlockWithProgression>();
			unlock.unlockedItem = (BooleanStore.BooleanName)System.Enum.Parse(typeof(BooleanStore.BooleanName), flags + "Unlocked");
			Transform locked = item.transform.Find("Lock");
			unlock.lockedGameObject = locked != null ? locked.gameObject : Child(item, "Lock");
			unlock.unlockedGameObject = Child(item, "Unlocked");
			unlock.showlockedExtrasOnSelection = new GameObject[0];
		}
		UnlockedNewItem marker = item.AddComponent<UnlockedNewItem>();
		marker.unlockedItem = (BooleanStore.BooleanName)System.Enum.Parse(typeof(BooleanStore.BooleanName), flags + "Clicked");
		marker.removeOnClick = new[] { Label(unlock.unlockedGameObject, "New", "New!").gameObject };
		return unlock;
	}

	private void BuildGameOver()
	{
		// The results: mode, score, a new record, coins earned, and the rank bar filling with the
		// game's experience. The leaderboard's rows and the sharing buttons come from the social part.
		GameObject window = Score.gameOverWindow = Child(GameOverScreen, "Results");
		window.AddComponent<TweenScale>();
		Score.gameOverModeLabel = Label(window, "Mode");
		Score.gameOverScore = Label(window, "Score");
		Score.gameOverNewRecord = Label(window, "New Record");
		TallyEndTotals tally = window.AddComponent<TallyEndTotals>();
		tally.addedCoins = Label(window, "Coins Added");
		tally.totalCoins = Label(window, "Coins");
		tally.rankText = Label(window, "Rank");
		tally.rankSlider = Child<UISlider>(window, "Rank Bar");
		tally.rankUpRoot = Child(window, "Rank Up");
		tally.rankUp = Label(tally.rankUpRoot, "Text");
		tally.rankUp.gameObject.AddComponent<TweenScale>();
		tally.rankUp.gameObject.AddComponent<TweenColor>();
		tally.maskCollider = Child<BoxCollider>(window, "Mask");
		tally.scoreTextColor = Score.gameOverScore.gameObject.AddComponent<TweenColor>();
		tally.rankSliderFillSpeedMultiplier = 2.0f;
		tally.totalCoinsSFX = Clip("Coins");
		tally.addedRankSFX = Clip("Rank Tick");
		tally.rankUpSFX = Clip("Rank Up");
		Score.gameOverLeaderboard = Child<FriendsList>(GameOverScreen, "Leaderboard");
		UIButtonMessage replay = Button<UIButtonMessage>(GameOverScreen, "Replay", "Replay");
		replay.target = Flow.gameObject;
		replay.functionName = "RestartGame";
	}
}
