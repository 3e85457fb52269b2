/*
 * Drives the start scene as a player would, through EngineTest's scene and typed commands. Start
 * builds a first run on an empty save folder and settles it. FinishTutorial records a played
 * tutorial and game, then reopens so the next scene is a later run. Reopen restarts on the same
 * save folder. Clicks mostly go through commands.Run; where two clicks must land with no settling
 * between them, the tests call SendMessage("OnClick") directly. Tests then check the screen on
 * top, the screen stack, printed text or stats, and several also assert that the engine caught no
 * exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start's core jobs through the host's scene and typed commands: first and later runs, the
/// screens and Escape, Mal's lines for them, pause, options (sound, music, reset, support, quit) and
/// analytics.
/// </summary>
public class HostCoreTests : EngineTest
{
	/// <summary>
	/// Settling after the build lets the first screen reach the top of ScreenStack before any test
	/// reads Top.
	/// </summary>
	private void Start()
	{
		Build();
		commands.Settle();
	}

	/// <summary>
	/// closeTip false leaves the tip popup that a later run opens over the main menu; development
	/// is passed on so the rebuilt scene runs as a development build.
	/// </summary>
	private void Reopen(bool closeTip = true, bool development = false)
	{
		Restart(development);
		if (closeTip)
			commands.Run("click Tip/Close");
	}

	// A player who has finished the tutorial and played a game, on the main menu.
	private void FinishTutorial(bool closeTip = true)
	{
		// Both stats are recorded before the restart so they are saved with the old scene and read
		// by the new one, which then skips the tutorial.
		Statistics.GetInstance().Record(StatNames.TutorialGamesPlayed, 1);
		Statistics.GetInstance().Record(StatNames.TotalGamesPlayed, 1);
		Reopen(closeTip);
	}

	[Fact]
	public void FirstRunShowsTheTutorialAndSkippingTwiceLandsOnTheMainMenuOnce()
	{
		Start();
		Assert.Equal("Tutorial", Top);
		Assert.Contains("Swipe left or right to turn the tower.", commands.Look());
		commands.Run("click Tutorial/Next");
		Assert.Contains("A fruit that lands on a blob of its colour loads the blob.", commands.Look());

		// Two direct sends with no settling between them reach Skip twice; the single-entry stack
		// below shows that only one Main Menu was pushed.
		GameObject skip = GameObject.Find("Tutorial/Skip");
		skip.SendMessage("OnClick");
		skip.SendMessage("OnClick");
		commands.Settle();
		Assert.Equal("Main Menu", Top);
		Assert.Single(scene.ScreenStack);
		Assert.False(scene.Flow.TutorialRunning);
		Assert.Empty(Engine.Exceptions);
	}

	// A new install whose server holds a rank: the unlocks it brings wait for the tutorial's end.
	[Fact]
	public void FirstRunOfAPlayerWithARankOnTheServerShowsItsUnlocksAfterTheTutorial()
	{
		// The server file is written before Start so the first run reads a rank of 2 from it.
		System.IO.Directory.CreateDirectory(saveFolder);
		System.IO.File.WriteAllText(System.IO.Path.Combine(saveFolder, "server-state.json"), "{\"GameRank\":2}");
		Start();
		Assert.Equal("Tutorial", Top);
		commands.Run("click Tutorial/Skip");
		Assert.Equal("Unlocked", Top);
		// Two OK clicks are needed before Main Menu is on top again.
		commands.Run("click Unlocked/OK");
		commands.Run("click Unlocked/OK");
		Assert.Equal("Main Menu", Top);
	}

	// Only English text ships: a device in another language keeps it.
	[Fact]
	public void FirstRunInAnotherLanguageShowsTheEnglishText()
	{
		// The variable is cleared in finally so later tests, which run one at a time, never see
		// it.
		System.Environment.SetEnvironmentVariable("GAME_LOCALE", "de");
		try { Start(); }
		finally { System.Environment.SetEnvironmentVariable("GAME_LOCALE", null); }
		Assert.Contains("Swipe left or right to turn the tower.", commands.Look());
	}

	[Fact]
	public void LaterRunShowsTheMainMenuWithATipThatEscapeClosesWithoutAskingToQuit()
	{
		Start();
		// The tip is left open so that back is tested on it.
		FinishTutorial(false);
		Assert.Equal("Tip", Top);
		Assert.Contains("Tip:", commands.Look());
		commands.Run("back");
		Assert.Equal("Main Menu", Top);
		// Closing the tip with back must not open the quit confirmation that back on the bare main
		// menu opens.
		Assert.False(scene.ConfirmationPopup.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData("Main Menu/Play", "Game Setup")]
	[InlineData("Main Menu/Store", "Store")]
	[InlineData("Main Menu/Missions", "Missions")]
	[InlineData("Main Menu/Leaderboard", "Leaderboard")]
	[InlineData("Main Menu/Options", "Options")]
	[InlineData("Main Menu/More", "More Stuff")]
	public void EachScreenOpensOnceForADoubleClickAndClosesWithBackOrEscape(string button, string screen)
	{
		Start();
		FinishTutorial();
		// The double click lands before any settling; a stack count of 2 means only one screen was
		// pushed over Main Menu.
		GameObject target = GameObject.Find(button);
		target.SendMessage("OnClick");
		target.SendMessage("OnClick");
		commands.Settle();
		Assert.Equal(screen, Top);
		Assert.Equal(2, scene.ScreenStack.Count);

		commands.Run("click " + screen + "/Back");
		Assert.Equal("Main Menu", Top);
		// The second Escape comes two frames after the first, and even then the quit confirmation
		// must stay closed.
		commands.Run("click " + button);
		Input.PressKey(KeyCode.Escape);
		Engine.Frame(Engine.FrameTime);
		Engine.Frame(Engine.FrameTime);
		Input.PressKey(KeyCode.Escape);
		commands.Settle();
		Assert.Equal("Main Menu", Top);
		Assert.True(GameObject.Find("Main Menu").activeInHierarchy);
		Assert.False(scene.ConfirmationPopup.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData("Credits", "Thanks for playing!")]
	[InlineData("Stats", "0/100")]
	public void MoreStuffLeadsToCreditsAndStatsAndBack(string screen, string shown)
	{
		Start();
		FinishTutorial();
		commands.Run("click Main Menu/More");
		commands.Run("click More Stuff/" + screen);
		Assert.Contains(shown, commands.Look());
		commands.Run("back");
		Assert.Equal("More Stuff", Top);
		commands.Run("back");
		Assert.Equal("Main Menu", Top);
	}

	// A game of Easy, past the tutorial and the freeze drop lesson.
	private void StartEasyGame()
	{
		Start();
		FinishTutorial();
		// With the freeze drop lesson marked as played, starting the game shows no lesson screen.
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.FreezeDropTutorialPlayed, true);
		scene.Flow.SetEasyMode();
		scene.Flow.StartGameMode();
		commands.Settle();
	}

	[Fact]
	public void PauseStopsTheGameClockAndResumeOrEscapeGoesBack()
	{
		StartEasyGame();
		Assert.True(scene.Game.GameInProgress);

		commands.Run("click Puzzle/HUD/Pause");
		Assert.Equal("Pause", Top);
		Assert.Equal(0.0f, Time.timeScale);
		Assert.False(scene.PowerupFX.activeSelf);
		// A second click on Pause keeps the pause screen rather than toggling it off.
		commands.Run("click Puzzle/HUD/Pause");
		Assert.Equal("Pause", Top);
		// The stopped game takes no swipe: the tower stays put and nothing is sent down.
		commands.Run("swipe left");
		// The vertical swipe from y 400 to 200 would be a drop; the lane staying 0 and the drop
		// mode staying Normal show that neither swipe reached the game.
		commands.Run("swipe 480 400 480 200");
		Assert.Equal(0, scene.GameCamera.FindClosestLane());
		Assert.Equal(PuzzleCamera.DropMode.Normal, scene.GameCamera.CurrentDropMode);

		commands.Run("click Pause/Resume");
		Assert.Equal(1.0f, Time.timeScale);
		Assert.True(scene.PowerupFX.activeSelf);
		// Back from the running game pauses it again; back from Pause resumes it and hides the
		// screen.
		commands.Run("back");
		Assert.Equal("Pause", Top);
		commands.Run("back");
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(scene.PauseScreen.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	// Leaving the app by the home button and coming back pauses the game, saves the stats and syncs
	// them with the server, and polls the offer wall.
	[Fact]
	public void HomeButtonPausesTheGameSyncsTheStatsAndPollsTheOffers()
	{
		StartEasyGame();
		// The combo of 7 is recorded just before going home, so finding it in server-state.json
		// shows that the stats were synced on the way out.
		Statistics.GetInstance().Record(StatNames.HighCombo, 7);
		Assert.Contains("tapjoyRefresh()", Printed(() => commands.Run("home")));
		Assert.Equal("Pause", Top);
		Assert.Contains("\"HighCombo\":7", System.IO.File.ReadAllText(System.IO.Path.Combine(saveFolder, "server-state.json")));
	}

	[Fact]
	public void SoundAndMusicOffAreKeptAfterARestartAndAClickOnAnotherButtonAtOnceIsIgnored()
	{
		Start();
		FinishTutorial();
		commands.Run("click Main Menu/Options");
		// Back is sent in the same frame as Sound and is ignored, so Options stays on top while
		// the Sound change still takes effect.
		GameObject.Find("Options/Sound").SendMessage("OnClick");
		GameObject.Find("Options/Back").SendMessage("OnClick");
		commands.Settle();
		Assert.Equal("Options", Top);
		commands.Run("click Options/Music");
		Assert.Contains("Sound: Off", commands.Look());

		// Restarting on the same save folder checks that both settings were stored.
		Reopen();
		commands.Run("click Main Menu/Options");
		string look = commands.Look();
		Assert.Contains("Sound: Off", look);
		Assert.Contains("Music: Off", look);
		Assert.False(AudioDirector.GetDirector().SoundEnabled);
		Assert.False(MusicDirector.GetInstance().MusicEnabled);
		AudioMixer mixer = MusicDirector.GetInstance().mixer;
		// With music off, neither of the mixer's two looping channels plays.
		Assert.False(mixer.loopingChannel1.isPlaying || mixer.loopingChannel2.isPlaying);
		commands.Run("click Options/Sound");
		Assert.True(AudioDirector.GetDirector().SoundEnabled);
		// The title music the game asked for while it was off starts when it is turned on.
		commands.Run("click Options/Music");
		// Whichever of the two channels took the title music is the one checked.
		AudioSource playing = mixer.loopingChannel1.isPlaying ? mixer.loopingChannel1 : mixer.loopingChannel2;
		Assert.True(playing.isPlaying);
		Assert.Equal("Title", playing.clip.name);
		// Once faded in, a new music volume is heard at once.
		commands.Run("wait 2");
		mixer.Volume = 0.5f;
		Assert.Equal(0.5f, playing.volume);
	}

	// Every channel loops a lesser sound; a loop asked for while sound is off, or while the game is
	// paused, takes one of their channels when sound comes back or the game resumes.
	[Fact]
	public void ALoopWaitingForSoundOrResumeTakesTheChannelOfALesserLoop()
	{
		Start();
		AudioDirector director = AudioDirector.GetDirector();
		AudioSource[] channels = director.GetComponents<AudioSource>();
		// Every channel is filled with a loop at 200; the later loops at 100 are the ones that
		// must displace these.
		for (int i = 0; i < channels.Length; i++)
			director.PlayLooping(new AudioClip { name = "Lesser " + i }, 1, 200);

		AudioClip waited = new AudioClip { name = "Waited" };
		// The loop is asked for while sound is off and must start on exactly one channel when
		// sound is turned back on.
		director.SoundEnabled = false;
		director.PlayLooping(waited, 1, 100);
		director.SoundEnabled = true;
		Assert.Single(channels, c => c.clip == waited && c.isPlaying);

		AudioClip resumed = new AudioClip { name = "Resumed" };
		// The same is checked for a loop asked for while looping sounds are paused.
		director.PauseLoopingSound(true);
		director.PlayLooping(resumed, 1, 100);
		director.PauseLoopingSound(false);
		Assert.Single(channels, c => c.clip == resumed && c.isPlaying);
	}

	// While the game's time is stopped a repeat is still collapsed, and a channel taken from a
	// sound placed to the left plays the next plain sound centred at its own volume.
	[Fact]
	public void OneShotsCollapseWhileTimeIsStoppedAndAPlainOneOnAFormer3DChannelIsCentred()
	{
		Start();
		AudioDirector director = AudioDirector.GetDirector();
		AudioSource[] channels = director.GetComponents<AudioSource>();
		// The placed source sits 5 units left of the camera, at priority 200, with a 60-second
		// clip so it still holds its channel; the loops from index 1 fill the remaining channels.
		AudioSource placed = new GameObject("Placed").AddComponent<AudioSource>();
		placed.transform.position = scene.Flow.gameCamera.transform.position + new Vector3(-5, 0, 0);
		placed.priority = 200;
		placed.maxDistance = 20;
		director.PlayOneShot3D(new AudioClip { name = "Placed", length = 60 }, placed, false);
		for (int i = 1; i < channels.Length; i++)
			director.PlayLooping(new AudioClip { name = "Loop " + i }, 1, 200);
		Engine.Frame(Engine.FrameTime);

		// Game time is stopped and two seconds run before the clicks, so collapsing the repeat
		// cannot rely on the game clock.
		Time.timeScale = 0;
		Engine.Run(2);
		AudioClip click = new AudioClip { name = "Click" };
		director.PlayOneShotWithPriority(click, 0.5f, true, 100);
		// The same click is asked twice in one frame, and only one channel may play it.
		director.PlayOneShotWithPriority(click, 0.5f, true, 100);
		Engine.Frame(Engine.FrameTime);
		AudioSource played = Assert.Single(channels, c => c.clip == click && c.isPlaying);
		Assert.Equal(0, played.pan);
		Assert.Equal(0.5f, played.volume);
	}

	[Fact]
	public void AMainMenuButtonMakesMalSayTheLineOfItsScreen()
	{
		Start();
		FinishTutorial();
		// The first balloon found, including inactive ones, is the one on the main menu whose text
		// is checked.
		WordBalloonController balloon = scene.MainMenu.GetComponentsInChildren<WordBalloonController>(true)[0];
		Assert.Equal("Hi! Ready to pop some blobs?", balloon.descriptionText.text);
		commands.Run("click Main Menu/Options");
		Assert.Equal("Turn the sound and music on or off here.", balloon.descriptionText.text);
	}

	[Fact]
	public void ResetGameStateIsOnlyOfferedInADevelopmentBuild()
	{
		Start();
		FinishTutorial();
		commands.Run("click Main Menu/Options");
		// Click returns false when the button is not offered, as in a build that is not a
		// development build.
		Assert.False(commands.Click("Options/Reset"));

		Reopen(true, true);
		commands.Run("click Main Menu/Options");
		MalWearManager.MalWearNames worn;
		// Some Mal wear is equipped before the reset, so that its removal can be checked.
		Assert.True(scene.MalWear.GetEquippedMalWear(out worn));
		Assert.True(commands.Click("Options/Reset"));
		Assert.Equal(0, Statistics.GetInstance().GetLong(StatNames.TutorialGamesPlayed));
		Assert.False(scene.MalWear.GetEquippedMalWear(out worn));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SupportLinkPrintsTheUrlWithThePlayersIdAndDevice()
	{
		Start();
		FinishTutorial();
		commands.Run("click Main Menu/Options");
		string printed = Printed(() => commands.Run("click Options/Support"));
		// The URL carries the backend's user ID, followed by the version parameters checked below.
		Assert.Contains("OpenURL: http://support.example/support.php?id=" + scene.Backend.UserID, printed);
		Assert.Contains("&versionName=1.8.0&versionNumber=1.8", printed);
		Assert.Equal("Options", Top);
	}

	[Fact]
	public void EscapeOnTheMainMenuAsksToQuitAndOnlyAcceptQuits()
	{
		Start();
		FinishTutorial();
		commands.Run("back");
		Assert.Equal("Confirmation Dialog", Top);
		Assert.Contains("Do you really want to quit?", commands.Look());
		commands.Run("click Confirmation Dialog/Cancel");
		Assert.Equal("Main Menu", Top);
		// Cancel closes the dialog without any quit request.
		Assert.False(Application.QuitRequested);

		commands.Run("back");
		Assert.Contains("Application.Quit", Printed(() => commands.Run("click Confirmation Dialog/Accept")));
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void APopupTakesTheClicksMeantForTheScreenBeneathIt()
	{
		Start();
		FinishTutorial();
		commands.Run("back");
		// A button covered by the dialog is not listed by Look, and clicking it does nothing.
		Assert.DoesNotContain("Main Menu/Play", commands.Look());
		Assert.False(commands.Click("Main Menu/Play"));
		Assert.Equal("Confirmation Dialog", Top);
	}

	[Fact]
	public void AnalyticsEventsPrintAsEachScreenShows()
	{
		Start();
		// Capturing starts after Start, so the list begins with ShowMainMenu from skipping the
		// tutorial; the final back from Credits sends ShowMore again.
		string printed = Printed(() =>
		{
			commands.Run("click Tutorial/Skip");
			commands.Run("click Main Menu/More");
			commands.Run("click More Stuff/Credits");
			commands.Run("back");
		});
		Assert.Equal(new[] { "ShowMainMenu", "ShowMore", "ShowCredits", "ShowMore" },
			System.Text.RegularExpressions.Regex.Matches(printed, @"trackEvent\((\w+)\)").Select(m => m.Groups[1].Value).ToArray());
	}
}
