using System;
using UnityEngine;

/// <summary>
/// The managers the game's Awakes and Starts reach, the screens GameFlowController names and the
/// game world's roots. Roots wake in the order they are made here: Startup, Statistics and the
/// backend first, the quality manager before the audio bank, then what reads them. The data tables
/// of later parts (unlocks, missions, rank payouts, store items, power-up slots) start empty and
/// are filled by those parts through the public fields below.
/// </summary>
public partial class Scene
{
	public GameFlowController Flow;
	public BackendInterface Backend;
	public LevelSelect Levels;
	public MalWearManager MalWear;
	public TipManager Tips;
	public ConfirmationDialog Confirmation;
	// Empty tables, filled by the store/progression part: unlocks, missionList, rank payouts,
	// storeItems, reward lists, VersionHacks.onePointSixHacks.
	public UnlockManager Unlocks;
	public MissionManager Missions;
	public RankManager Ranks;
	public RewardManager Rewards;
	public StoreManager Store;
	public VersionHacksManager VersionHacks;
	public TokenCharger Tokens;
	// Its slots and parents are here; the game part adds the buttons and each mode's list.
	public PowerupManager Powerups;
	// Filled by the social part.
	public LeaderboardManager Leaderboards;
	public FacebookInterface Facebook;
	public TapjoyManager Tapjoy;

	// The screens (inactive roots); each part adds its content to them.
	public GameObject MainMenu, GameOverScreen, TutorialScreen, StoreScreen, CoinsScreen, PowerupsScreen, PerksScreen,
		SpecialOffersScreen, MalwearScreen, StateSelectScreen, GameSetupScreen, MissionsScreen,
		OptionsScreen, MoreStuffScreen, RewardsScreen, RewardsWorld, LeaderboardInfoPopup, PauseScreen, TipPopup, ConfirmationPopup;
	public GameObject Background;
	public CurtainsController Curtains;

	// The game world, completed by the game part: the puzzle with its score HUD, the power-up
	// parent, the camera, and the mode prefabs it adds to Flow.
	public Puzzle Game;
	public ScoreController Score;
	public GameObject Hud, PowerupFX;
	public PuzzleCamera GameCamera;
	public GameObject TutorialModePrefab;

	private Startup startup;
	private const int UILayer = 5;

	private void BuildManagers()
	{
		Root("Localization").AddComponent<Localization>();

		// The fonts Startup loads by name, and the reference fonts every label uses.
		startup = Root("Startup").AddComponent<Startup>();
		string[] fonts = { "Fonts/Roman", "Fonts/RomanBold", "Fonts/Korean", "Fonts/KoreanBold", "Fonts/Russian", "Fonts/RussianBold", "Fonts/Japanese", "Fonts/JapaneseBold" };
		foreach (string font in fonts)
			Resources.Register(font, Prefab(font.Substring(6)).AddComponent<UIFont>().gameObject);
		startup.romanFont = fonts[0];
		startup.romanBoldFont = fonts[1];
		startup.koreanFont = fonts[2];
		startup.koreanBoldFont = fonts[3];
		startup.russianFont = fonts[4];
		startup.russianBoldFont = fonts[5];
		startup.japaneseFont = fonts[6];
		startup.japaneseBoldFont = fonts[7];
		startup.normalFont = Prefab("Normal Reference").AddComponent<UIFont>();
		startup.boldFont = Prefab("Bold Reference").AddComponent<UIFont>();
		startup.romanBoldFontBaselineOffset = 2;
		startup.japaneseLogo = Texture("Logo ja");

		Root("Statistics").AddComponent<Statistics>();
		// Statistics finds the backend by this name; the managers below hold it in a field.
		Backend = Root("Network Monitor").AddComponent<BackendInterface>();
		Root("BooleanStore").AddComponent<BooleanStore>();
		Root("QualityControlManager").AddComponent<QualityControlManager>();

		GameObject audio = Root("Audio Director");
		AudioChannelBank bank = audio.AddComponent<AudioChannelBank>();
		bank.channelCount = 16;
		bank.minimumChannelCount = 8;
		AudioDirector director = audio.AddComponent<AudioDirector>();
		director.audioBank = bank;
		director.ambientFXVolume = 0.5f;

		GameObject music = Root("Music Director");
		AudioMixer mixer = music.AddComponent<AudioMixer>();
		mixer.loopingChannel1 = music.AddComponent<AudioSource>();
		mixer.loopingChannel2 = music.AddComponent<AudioSource>();
		music.AddComponent<MusicDirector>().mixer = mixer;
		// One track a game, with its urgent take for a stack near the top.
		SegmentedMusicPlayer gameMusic = music.AddComponent<SegmentedMusicPlayer>();
		gameMusic.tracks = new SegmentedMusicPlayer.SegmentedTrack[2];
		for (int i = 0; i < gameMusic.tracks.Length; i++)
			gameMusic.tracks[i] = new SegmentedMusicPlayer.SegmentedTrack { normal = Clip("Game " + (i + 1)), urgent = Clip("Game " + (i + 1) + " Urgent") };
		gameMusic.transitionToUrgentSound = Clip("To Urgent");
		gameMusic.transitionToNormalSound = Clip("To Normal");

		GameObject version = Root("VersionManager");
		VersionManager versions = version.AddComponent<VersionManager>();
		versions.versionCodeFile = new TextAsset { name = "versionCode", text = "12" };
		versions.versionStringFile = new TextAsset { name = "versionString", text = "1.8" };
		versions.versionNameFile = new TextAsset { name = "versionName", text = "1.8.0" };
		VersionHacks = version.AddComponent<VersionHacksManager>();
		VersionHacks.onePointSixHacks = new VersionHacksManager.SyncBoolAndTransaction[0];

		Root("ClickFocusManager").AddComponent<ClickFocusManager>();
		Root("TimeManager").AddComponent<TimeManager>();
		BuildTextManager();

		TransitionController transition = Root("Transition").AddComponent<TransitionController>();
		transition.fadeCover = Child<UISprite>(transition.gameObject, "Fade");
		transition.fadeCover.color = new Color(0, 0, 0, 0);
		transition.irisCover = Child(transition.gameObject, "Iris").transform;

		BuildLevelSelect();
		Background = Root("Background");
		Child<UISprite>(Background, "Tiles");
		MalWear = Root("MalWearManager").AddComponent<MalWearManager>();
		MalWear.wearPrefabs = new GameObject[Enum.GetNames(typeof(MalWearManager.MalWearNames)).Length];
		for (int i = 0; i < MalWear.wearPrefabs.Length; i++)
		{
			MalWearManager.MalWearNames name = (MalWearManager.MalWearNames)i;
			MalWearData data = (MalWear.wearPrefabs[i] = Prefab(name.ToString())).AddComponent<MalWearData>();
			data.attachToLeftEye = data.attachToRightEye = data.attachToLeftBrow = data.attachToRightBrow = data.attachToMouth = new Transform[0];
			// Helmets and masks cover the face; glasses only the eyes; the rest sit on the head.
			bool covered = name == MalWearManager.MalWearNames.Knight || name == MalWearManager.MalWearNames.Robot || name == MalWearManager.MalWearNames.WindupKnight;
			data.browLeft = data.browRight = data.mouth = covered;
			data.eyeLeft = data.eyeRight = covered || name == MalWearManager.MalWearNames.NoveltyGlasses;
		}
		MalWear.changeAnimation = MalWear.gameObject.AddComponent<Animation>();
		MalWear.changeAnimation.clip = AnimClip("MalWearChange", 0.5f);

		Unlocks = Root("UnlockManager").AddComponent<UnlockManager>();
		Unlocks.unlocks = new UnlockObject[0];
		Unlocks.backend = Backend;
		Unlocks.unlockSFX = Clip("Unlock");
		Missions = Root("MissionManager").AddComponent<MissionManager>();
		Missions.missionList = new MissionManager.MissionDefinition[0];
		Missions.statNameOverrides = new MissionManager.StatStringOverride[0];
		Missions.backend = Backend;
		Ranks = Root("RankManager").AddComponent<RankManager>();
		// From RankManager's worked examples: 100 xp for the first rank, 10 points an xp.
		Ranks.startingXpToRankUp = 100;
		Ranks.scoreToXpConversion = 10;
		Ranks.randomPayouts = new RankPayout[0];
		Ranks.backend = Backend;
		Rewards = Root("RewardManager").AddComponent<RewardManager>();
		Rewards.unlockRewards = new RandomUnlockRewards[0];
		Rewards.malwearRewards = new MalwearRewards[0];
		Store = Root("StoreManager").AddComponent<StoreManager>();
		Store.storeItems = new StoreManager.StoreItem[0];
		Powerups = Root("PowerupManager").AddComponent<PowerupManager>();
		Powerups.powerupButtons = new PowerupButtonAssignments[0];
		Powerups.powerupPerkList = new PowerupPerkDistributor[0];
		Powerups.normalPowerups = Powerups.timedPowerups = Powerups.skullPowerups = Powerups.fungusPowerups = new TransactionalNames[0];
		Powerups.scaleOfButtons = Vector3.one;
		Facebook = Root("FacebookInterface").AddComponent<FacebookInterface>();
		Facebook.postLink = "http://game.example/";
		Facebook.postImageURL = "http://game.example/icon.png";
		Leaderboards = Root("LeaderboardManager").AddComponent<LeaderboardManager>();
		Leaderboards.facebook = Facebook;
		Leaderboards.backend = Backend;
		Root("PurchaseManager").AddComponent<PurchaseManager>();
		Tapjoy = Root("TapjoyManager").AddComponent<TapjoyManager>();
		Tapjoy.backend = Backend;
		// From TokenCharger's worked example: 24 a day, one an hour.
		Tokens = Root("TokenCharger").AddComponent<TokenCharger>();
		Tokens.maxRechargeTokenCount = 5;
		Tokens.tokensPerDay = 24;
		Root("TouchController").AddComponent<TouchController>();
		Root("ObjectPoolManager").AddComponent<ObjectPoolManager>();

		Flow = Root("GameFlowController").AddComponent<GameFlowController>();
		Flow.transitionController = transition;
		Flow.levelSelectController = Levels;
		Flow.titleMusic = Clip("Title");
		Flow.backgroundUI = Background;

		// Always active: it holds the dialog, which is a popup screen.
		Confirmation = Root("ConfirmationDialog").AddComponent<ConfirmationDialog>();
		BuildScreens();
		BuildGameWorld();
	}

	private void BuildTextManager()
	{
		TextManager text = Root("TextManager").AddComponent<TextManager>();
		text.inGameChatter = Keys("Chatter", 5);
		text.gameOverWinText = Keys("GameOverWin", 2);
		text.gameOverBlobText = Keys("GameOverBlob", 2);
		text.gameOverTimedText = Keys("GameOverTimed", 2);
		text.gameOverSkullText = Keys("GameOverSkull", 2);
		text.gameOverFruitText = Keys("GameOverFruit", 2);
		text.gameOverGenericText = Keys("GameOverGeneric", 3);
		text.genericMenuText = Keys("MenuGeneric", 3);
		text.gameplayText = Keys("GameplayHint", 3);
		// In WordBalloonController.MenuType's order.
		text.menuSpecificText = new[] { "MenuGameSetup", "MenuOptions", "MenuAchievements", "MenuStats", "MenuGameOver",
			"MenuStoreUpgrades", "MenuNews", "MenuStoreInventory", "MenuStoreMalwear", "MenuMainMenu", "MenuMissionScreen",
			"MenuMissionComplete", "MenuGameplayHint" };

		Tips = Root("TipManager").AddComponent<TipManager>();
		string[] tipKeys = Keys("Tip", 4);
		Tips.tips = new TipManager.Tip[tipKeys.Length];
		for (int i = 0; i < tipKeys.Length; i++)
			Tips.tips[i] = new TipManager.Tip { textKey = tipKeys[i], image = Material(tipKeys[i]) };
	}

	private static string[] Keys(string stem, int count)
	{
		string[] keys = new string[count];
		for (int i = 0; i < count; i++)
			keys[i] = stem + (i + 1);
		return keys;
	}

	private void BuildLevelSelect()
	{
		Levels = Root("LevelSelect").AddComponent<LevelSelect>();
		GameObject sceneryRoot = Root("Environments");
		// In LevelSelect.Area's order, with the names SetUpColumn picks the column by. Every area
		// has the seven fruit colours; some add their own.
		string[] names = { "Island", "Desert Canyon", "Arctic", "Swamp", "Forest", "Moon", "Candyland", "WukArea" };
		BoardObject.BoardColor[] extra = { BoardObject.BoardColor.Any, BoardObject.BoardColor.Brown, BoardObject.BoardColor.Turquoise,
			BoardObject.BoardColor.Any, BoardObject.BoardColor.Any, BoardObject.BoardColor.Moon, BoardObject.BoardColor.Any, BoardObject.BoardColor.Any };
		Levels.environments = new LevelSelect.Environment[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			LevelSelect.Environment environment = Levels.environments[i] = new LevelSelect.Environment();
			environment.name = names[i];
			environment.scenery = new GameObject[3];
			for (int j = 0; j < environment.scenery.Length; j++)
				environment.scenery[j] = Child(sceneryRoot, names[i] + " " + j, false);
			environment.colors = new[] { BoardObject.BoardColor.Red, BoardObject.BoardColor.Orange, BoardObject.BoardColor.Yellow,
				BoardObject.BoardColor.Green, BoardObject.BoardColor.Blue, BoardObject.BoardColor.Purple, BoardObject.BoardColor.Pink, extra[i] };
		}
		// A game that ends at level 25 while Wuk's Place shows earns the Windup Knight achievement.
		foreach (GameObject scenery in Levels.environments[(int)LevelSelect.Area.WukArea].scenery)
			scenery.AddComponent<WindUpKnightStageAchievements>();
	}

	/// <summary>Mal's face with the nodes MalWearManager dresses.</summary>
	private static MalFaceControl MalFace(GameObject parent)
	{
		MalFaceControl face = Child<MalFaceControl>(parent, "Face");
		Func<string, Transform> node = name => Child<MeshRenderer>(face.gameObject, name).transform;
		face.body = node("Body");
		face.body.renderer.sharedMaterial = Material("Mal");
		face.browLeft = node("Brow Left");
		face.browRight = node("Brow Right");
		face.eyeLeft = node("Eye Left");
		face.eyeRight = node("Eye Right");
		face.mouthAttach = node("Mouth");
		face.mouths = new[] { node("Smile"), node("Open Mouth") };
		// Only the first mouth shows until another is asked for.
		face.mouths[1].renderer.enabled = false;
		return face;
	}

	/// <summary>A screen root, hidden until pushed, that reports its analytics event each time it shows.</summary>
	private GameObject ScreenRoot(string name, Analytics.Event? shown = null)
	{
		GameObject screen = Root(name, false);
		if (shown != null)
			screen.AddComponent<TrackAnalytics>().eventName = shown.Value;
		return screen;
	}

	private void BuildScreens()
	{
		// Scripts see Escape in the order they are added here. Escape on the main menu asks to quit:
		// after the dialog's cancel button looks at the key, so the key that opens the dialog does
		// not also cancel it, and before the popups over the menu look at it, so the key that
		// closes one does not also ask to quit.
		Confirmation.dialog = ConfirmationPopup = ScreenRoot("Confirmation Dialog");
		Confirmation.messageLabel = Label(ConfirmationPopup, "Message");
		Confirmation.acceptLabel = Label(Button<ConfirmationDialogButton>(ConfirmationPopup, "Accept").gameObject, "Label");
		ConfirmationDialogButton cancel = Button<ConfirmationDialogButton>(ConfirmationPopup, "Cancel");
		cancel.action = ConfirmationDialogButton.ActionType.Cancel;
		cancel.respondToBackKey = true;
		Confirmation.cancelLabel = Label(cancel.gameObject, "Label");
		Confirmation.cancelButton = cancel.gameObject;
		Flow.mainMenuUI = MainMenu = ScreenRoot("Main Menu", Analytics.Event.ShowMainMenu);
		MainMenu.AddComponent<QuitGame>().mainMenuRoot = MainMenu;
		Flow.gameOverUI = GameOverScreen = ScreenRoot("Game Over", Analytics.Event.ShowGameOver);
		// Mal beside the results (EndGame shows him there); the main menu and the tutorial hold
		// their own, so one Mal shows on each screen.
		Flow.malUI = Child(GameOverScreen, "Mal");
		MalWear.malUI = MalFace(Flow.malUI);
		Flow.tutorialUI = TutorialScreen = ScreenRoot("Tutorial");
		Flow.storeUI = StoreScreen = ScreenRoot("Store", Analytics.Event.ShowStoreOverall);
		Flow.coinsUI = CoinsScreen = ScreenRoot("Coin Store", Analytics.Event.ShowCoinStore);
		Flow.powerupsStoreUI = PowerupsScreen = ScreenRoot("Powerups Store", Analytics.Event.ShowInventoryStore);
		Flow.perksStoreUI = PerksScreen = ScreenRoot("Perks Store", Analytics.Event.ShowPerksStore);
		Flow.specialOffersStoreUI = SpecialOffersScreen = ScreenRoot("Special Offers", Analytics.Event.ShowSpecialOffers);
		Flow.malwearStoreUI = MalwearScreen = ScreenRoot("Malwear Store", Analytics.Event.ShowMalwearStore);
		Flow.stateSelectUI = StateSelectScreen = ScreenRoot("Area Select");
		Flow.gameSetupUI = GameSetupScreen = ScreenRoot("Game Setup", Analytics.Event.ShowGameSetup);
		Flow.missionsUI = MissionsScreen = ScreenRoot("Missions");
		Flow.optionsUI = OptionsScreen = ScreenRoot("Options", Analytics.Event.ShowOptions);
		Flow.moreStuffUI = MoreStuffScreen = ScreenRoot("More Stuff", Analytics.Event.ShowMore);
		Flow.rewardsUI = RewardsScreen = ScreenRoot("Rewards");
		Flow.rewardsScene = RewardsWorld = ScreenRoot("Rewards Scene");
		Flow.leaderboardInfoPopup = LeaderboardInfoPopup = ScreenRoot("Leaderboard Info", Analytics.Event.ShowLeaderboardStats);
		Flow.pauseUI = PauseScreen = ScreenRoot("Pause", Analytics.Event.ShowPause);
		// Activated before it opens, since a hidden object cannot animate.
		Flow.curtainsUI = Curtains = ScreenRoot("Curtains").AddComponent<CurtainsController>();

		// The tip popup TipManager opens over the main menu on later runs.
		Tips.tipPopup = TipPopup = ScreenRoot("Tip");
		Tips.tipParams = TipPopup.AddComponent<AdvancedTipParams>();
		Tips.tipParams.description = Label(TipPopup, "Text");
		Tips.tipParams.image = Child<MeshRenderer>(TipPopup, "Image");
		Button<GoToPreviousMenu>(TipPopup, "Close", "OK").parentMenu = TipPopup;
	}

	private void BuildGameWorld()
	{
		// The camera NGUI draws the screens and the HUD with.
		Root("UI Camera").AddComponent<Camera>().gameObject.layer = UILayer;
		GameObject cameraObject = Root("Game Camera");
		// The listener AudioDirector takes in its Start, before GameFlowController hides the camera.
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		Flow.gameCamera = cameraObject;
		GameCamera = cameraObject.AddComponent<PuzzleCamera>();

		// Hidden at start by GameFlowController; awake before that so Puzzle.GetPuzzle answers.
		GameObject puzzleObject = Root("Puzzle");
		Flow.puzzle = Powerups.puzzle = Game = puzzleObject.AddComponent<Puzzle>();
		Game.mainCamera = GameCamera;
		GameCamera.puzzle = Game;
		Game.columnCount = 8;
		Game.rowCount = 10;
		Game.rowSize = 1.0f;
		Game.columnRadius = 3.0f;
		Game.nextFruitSlot = Child(puzzleObject, "Next Fruit").transform;
		Game.scoreController = Score = puzzleObject.AddComponent<ScoreController>();
		Score.puzzle = Game;
		Score.powerupFXParent = PowerupFX = Root("Powerups", false);
		// Where PowerupManager puts each game's buttons; the game part adds the buttons themselves.
		Powerups.powerupParent = Child(PowerupFX, "Right");
		Powerups.powerupParentLeftSide = Child(PowerupFX, "Left");
		Powerups.ingameSlot1 = Child(Powerups.powerupParent, "Slot 1");
		Powerups.ingameSlot2 = Child(Powerups.powerupParent, "Slot 2");
		Powerups.ingameSlot3 = Child(Powerups.powerupParentLeftSide, "Slot 3");
		Powerups.ingameSlot4 = Child(Powerups.powerupParentLeftSide, "Slot 4");
		Powerups.freezeDropParent = Child(PowerupFX, "Freeze Drop");
		Powerups.locFreezeDrop = Child(Powerups.freezeDropParent, "Slot");
		Powerups.buyFreezeDrop = Prefab("Buy Freeze Drop");
		Powerups.lockedPowerup = Prefab("Locked Powerup");

		// The HUD parts ScoreController's Start, resets and scores touch; the game part adds the rest.
		Hud = Child(puzzleObject, "HUD");
		Score.scoreText = Label(Hud, "Score");
		Score.coinText = Label(Hud, "Coins");
		Score.levelText = Label(Hud, "Level");
		Score.levelBarFlag = Child<UISprite>(Hud, "Level Flag");
		Score.levelBG = Child(Hud, "Level Bar");
		Score.levelBG.transform.localScale = new Vector3(208, 16, 1);
		Score.levelSlider = Child<UISlider>(Score.levelBG, "Slider");
		Score.fruitSmashHammer = Child(Hud, "Hammer");
		Score.readySetGoText = Child(Hud, "Ready Set Go");
		Label(Score.readySetGoText, "Text").gameObject.AddComponent<TweenScale>();
		Score.readySFX = Clip("Ready");
		Score.goSFX = Clip("Go");
		Score.newHighScoreSFX = Clip("New High Score");
		// The floating and big centre texts, in the UI camera's layer; 1 in 8 scores brings a line
		// from Mal; the lens drips from chains of 6.
		Score.centerParent = Child(Hud, "Center");
		Score.levelUpParent = Child(Hud, "Balloons");
		Score.scoreAddedParent = Score.timeAddedParent = Child(Hud, "Floating");
		Score.scoreAdded = Score.coinScoreAdded = Score.countdownAdded = Score.timeAdded = HudText("Added");
		Score.levelUpText = HudText("Balloon");
		Score.levelUpBigText = Score.lastWaveText = HudText("Big Text");
		Score.gameOverBigText = HudText("End Text");
		Score.inGameChatterRandomness = 8;
		Score.numberInChainToSpawnDripFX = 6;
		Score.cameraLensDripFX = Prefab("Lens Drip");
		Score.cameraLensDripFX.AddComponent<ParticleSystem>();
		Score.columnWarning = Child<MeshRenderer>(puzzleObject, "Column Warning");
		Score.HUDAnimation = new Animation[0];
		Score.normalModeHighlights = new UISprite[0];
		Score.timeModeHud = Child(Hud, "Time HUD");
		Score.timeText = Label(Score.timeModeHud, "Time");
		Score.numberClocksText = Label(Score.timeModeHud, "Clocks");
		Score.timeScaler = Score.timeText.gameObject.AddComponent<TweenScale>();
		Score.timeClockScale = Child<TweenScale>(Score.timeModeHud, "Clock");
		Score.timeClockColor = Score.timeClockScale.gameObject.AddComponent<TweenColor>();
		Score.easyModeHud = Child(Hud, "Easy HUD");
		Score.easyModeText = Label(Score.easyModeHud, "Text");
		Score.normalModeHud = Child(Hud, "Normal HUD");
		Score.normalModeText = Label(Score.normalModeHud, "Text");
		Score.skullModeHud = Child(Hud, "Skull HUD");
		Score.skullText = Label(Score.skullModeHud, "Skulls");
		Score.skullModeWarning = Child(Hud, "Skull Warning");
		Score.skullModeWarning2 = Child(Hud, "Skull Warning 2");
		Score.quickplayModeHud = Child(Hud, "Quickplay HUD");
		Score.starNotice = Child(Hud, "Star Notice");
		Score.starNotice2 = Child(Hud, "Star Notice 2");
		Score.fungusModeHud = Child(Hud, "Fungus HUD");
		Score.cupcakeModeHud = Child(Hud, "Cupcake HUD");

		// The tutorial: its text, a game, and the closing text that marks it done. The game part
		// completes the tutorial mode (rules, spawner, pieces).
		TutorialModePrefab = Prefab("Tutorial Mode");
		GameMode mode = TutorialModePrefab.AddComponent<GameMode>();
		mode.rules = Child(TutorialModePrefab, "Rules").AddComponent<DefaultGameRules>();
		mode.fruitSpawner = Child(TutorialModePrefab, "Spawner").AddComponent<DefaultSpawner>();
		Flow.tutorialPhases = new[]
		{
			TutorialText("TutorialTitleStart", "TutorialTurnTower", "TutorialLoadBlob", "TutorialPopChain", "TutorialThreeFruit"),
			new GameFlowController.TutorialPhase { phaseType = GameFlowController.TutorialPhase.Phase.Game, gamePrefab = TutorialModePrefab },
			TutorialText("TutorialTitleDone", "TutorialStackRises", "TutorialHaveFun"),
		};
	}

	// Each shows for a second, then shrinks away (the big end texts stay two, as the HUD sets).
	private static GameObject HudText(string name)
	{
		GameObject text = Prefab(name);
		text.layer = UILayer;
		Child<UILabel>(text, "Text").gameObject.AddComponent<TweenColor>();
		text.AddComponent<AspectRatioScale>().maximumAspectRatio = 1.5f;
		text.AddComponent<TweenPosition>().to = new Vector3(0, 40, 0);
		text.AddComponent<ZoomOut>().timerStart = 1.0f;
		return text;
	}

	private static GameFlowController.TutorialPhase TutorialText(string title, params string[] lines)
	{
		return new GameFlowController.TutorialPhase { phaseType = GameFlowController.TutorialPhase.Phase.Interstitial, interstitialTitle = title, interstitialText = lines };
	}
}
