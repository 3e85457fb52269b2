using UnityEngine;

/// <summary>
/// The menu screens' content: the tutorial text screen, the main menu, options, more stuff,
/// credits, stats and pause, the HUD's pause button, and a back button on every screen that goes
/// back one step (their content belongs to other parts).
/// </summary>
public partial class Scene
{
	// Screens reached from the main menu that GameFlowController does not name.
	public GameObject CreditsScreen, StatsScreen, LeaderboardScreen;

	private void BuildMenus()
	{
		// The tutorial's text screen: GameFlowController sets its title and lines for each text
		// phase; Next shows the next line and ends the phase after the last; Skip stops the tutorial.
		GameObject tutorialMal = Child(TutorialScreen, "Mal");
		Flow.malTutorial = tutorialMal;
		MalWear.malTutorialUI = MalFace(tutorialMal);
		Flow.interstitialTitleLabel = Label(TutorialScreen, "Title");
		Flow.wordBalloon = Balloon(tutorialMal, WordBalloonController.MenuType.GameplayHint);
		Flow.wordBalloon.manuallyAdvanceText = true;
		TutorialTextScript next = Button<TutorialTextScript>(TutorialScreen, "Next", "Next");
		next.wordBalloon = Flow.wordBalloon;
		next.stopTutorial = Button<StopTutorial>(TutorialScreen, "Skip", "Skip");

		CreditsScreen = ScreenRoot("Credits", Analytics.Event.ShowCredits);
		StatsScreen = ScreenRoot("Stats", Analytics.Event.ShowStats);
		LeaderboardScreen = ScreenRoot("Leaderboard", Analytics.Event.ShowLeaderboard);

		// The main menu (Escape asks to quit); a waiting tip shows once the menu has settled.
		startup.logoTexture = Child<UITexture>(MainMenu, "Logo");
		GameObject menuMal = Child(MainMenu, "Mal");
		Flow.malMainMenu = menuMal;
		MalWear.malMainMenuUI = MalFace(menuMal);
		WordBalloonController menuBalloon = Balloon(menuMal, WordBalloonController.MenuType.MainMenu);
		MainMenu.AddComponent<SetNotificationLevel>();
		MainMenu.AddComponent<CheckForNewTip>();
		MenuButton(MainMenu, "Play", GameSetupScreen);
		MenuButton(MainMenu, "Store", StoreScreen);
		MenuButton(MainMenu, "Missions", MissionsScreen);
		MenuButton(MainMenu, "Leaderboard", LeaderboardScreen);
		MenuButton(MainMenu, "Options", OptionsScreen);
		MenuButton(MainMenu, "More", MoreStuffScreen);
		// The buttons to screens that have a line of Mal's make Mal say it.
		string[] spoken = { "Play", "Missions", "Options" };
		WordBalloonController.MenuType[] lines = { WordBalloonController.MenuType.GameSetup, WordBalloonController.MenuType.MissionScreen, WordBalloonController.MenuType.Options };
		for (int i = 0; i < spoken.Length; i++)
		{
			ChangeBalloonText say = MainMenu.transform.Find(spoken[i]).gameObject.AddComponent<ChangeBalloonText>();
			say.menuType = lines[i];
			say.target = menuBalloon.gameObject;
			say.functionName = "InterruptText";
		}

		SoundToggles(OptionsScreen);
		// Removes itself outside development builds.
		Button<ResetGameStateButton>(OptionsScreen, "Reset", "Reset Game").backend = Backend;
		Button<OpenSupportLink>(OptionsScreen, "Support", "Support").backend = Backend;

		MenuButton(MoreStuffScreen, "Credits", CreditsScreen);
		MenuButton(MoreStuffScreen, "Stats", StatsScreen);
		Button<GoToTutorial>(MoreStuffScreen, "Tutorial", "Tutorial");
		Button<GoToWebLink>(MoreStuffScreen, "Website", "Website").url = "http://www.example.com/";

		// The credits scroll up once each time they show; Replay plays them again and counts them
		// as watched.
		CreditsLoopAndAchievement credits = CreditsScreen.AddComponent<CreditsLoopAndAchievement>();
		GameObject scroll = Child(CreditsScreen, "Scroll");
		foreach (string line in new[] { "Design and Programming", "Art and Animation", "Music and Sound", "Thanks for playing!" })
			Label(scroll, line, line);
		TweenPosition tween = scroll.AddComponent<TweenPosition>();
		tween.from = new Vector3(0, -400, 0);
		tween.to = new Vector3(0, 400, 0);
		tween.duration = 20.0f;
		credits.tween = tween;
		UIButtonMessage replay = Button<UIButtonMessage>(CreditsScreen, "Replay", "Replay");
		replay.target = CreditsScreen;
		replay.functionName = "RestartCredits";

		Stat<DisplayRankStat>(StatNames.GameRank);
		Stat<DisplayLastModeStat>(StatNames.LastGameModePlayed);
		Stat<DisplayTimeStat>(StatNames.TotalPlayTime);
		foreach (StatNames stat in new[] { StatNames.TotalGamesPlayed, StatNames.HighestLevel, StatNames.HighCombo,
			StatNames.HighestNumberInChain, StatNames.NumberSkullsCollected, StatNames.MissionsCompleted })
			Stat<DisplayStat>(stat);
		// The last game's own figure, shown only when it was of the mode that records it.
		UITable lastGame = Child<UITable>(StatsScreen, "Last Game");
		StatNames[] lastStats = { StatNames.LastSkulls, StatNames.LastFruitLeft, StatNames.LastMushrooms };
		GameFlowController.GameModeType[] lastModes = { GameFlowController.GameModeType.Survival, GameFlowController.GameModeType.Quickplay, GameFlowController.GameModeType.Fungus };
		for (int i = 0; i < lastStats.Length; i++)
		{
			FilterByLastMode filter = Stat<DisplayStat>(lastStats[i], lastGame.gameObject).gameObject.AddComponent<FilterByLastMode>();
			filter.gameMode = lastModes[i];
			filter.myTable = lastGame;
		}

		// Pause: from the HUD's button or Escape during a game; Resume or Escape again goes back.
		Button<PauseUnpause>(Hud, "Pause", "Pause").action = PauseUnpause.Action.Pause;
		Button<PauseUnpause>(PauseScreen, "Resume", "Resume").action = PauseUnpause.Action.Unpause;
		SoundToggles(PauseScreen);
		Button<GoToMainMenu>(PauseScreen, "Main Menu", "Main Menu").parentMenu = PauseScreen;
		// Pause and Area Select name the current mode each time they show.
		foreach (GameObject screen in new[] { PauseScreen, StateSelectScreen })
			Label(screen, "Mode").gameObject.AddComponent<ShowCorrectMode>();

		// The game over screen goes back to the main menu, by way of an interstitial ad if one is
		// loaded; the other screens go back one step. Rewards close through their own button.
		GoToMainMenu done = Button<GoToMainMenu>(GameOverScreen, "Main Menu", "Main Menu");
		done.parentMenu = GameOverScreen;
		done.acceptBackButton = done.showInterstitial = true;
		foreach (GameObject screen in new[] { GameSetupScreen, StoreScreen, CoinsScreen, PowerupsScreen, PerksScreen, SpecialOffersScreen,
			MalwearScreen, StateSelectScreen, MissionsScreen, OptionsScreen, MoreStuffScreen, CreditsScreen,
			StatsScreen, LeaderboardScreen, LeaderboardInfoPopup })
			Button<GoToPreviousMenu>(screen, "Back", "Back").parentMenu = screen;
	}

	private static void MenuButton(GameObject parent, string name, GameObject target)
	{
		Button<GoToMenu>(parent, name, name).targetMenu = target;
	}

	private static void SoundToggles(GameObject parent)
	{
		foreach (ToggleSound.ToggleType type in new[] { ToggleSound.ToggleType.Sound, ToggleSound.ToggleType.Music })
		{
			ToggleSound toggle = Button<ToggleSound>(parent, type.ToString());
			toggle.affects = type;
			toggle.soundText = toggle.musicText = Label(toggle.gameObject, "Label");
			toggle.onArt = new[] { Child<UISprite>(toggle.gameObject, "On") };
			toggle.offArt = new[] { Child<UISprite>(toggle.gameObject, "Off") };
		}
	}

	private T Stat<T>(StatNames stat, GameObject parent = null) where T : DisplayStat
	{
		T display = Child<T>(parent ?? StatsScreen, stat.ToString());
		display.stat = stat;
		display.titleLabel = Label(display.gameObject, "Title");
		display.amountLabel = Label(display.gameObject, "Amount");
		return display;
	}

	/// <summary>Mal's speech balloon: the screen's own line first, then tips.</summary>
	private static WordBalloonController Balloon(GameObject parent, WordBalloonController.MenuType menuType)
	{
		WordBalloonController balloon = Child<WordBalloonController>(parent, "Balloon");
		balloon.menuType = menuType;
		balloon.descriptionText = Label(balloon.gameObject, "Text");
		balloon.initialDelayBeforeFirstBalloon = 0.5f;
		balloon.displayTextTime = 4.0f;
		balloon.delayBetweenWordBaloons = 6.0f;
		balloon.balloonInSFX = Clip("Balloon In");
		balloon.balloonOutSFX = Clip("Balloon Out");
		return balloon;
	}
}
