/*
 * Drives a first run through the engine's scene and typed commands, and checks the leaderboards,
 * Facebook and Twitter, free coins, offers, ads, the version check and the HTTP examples by what
 * look shows, by the host calls the run prints and by the stats and counts left behind. Start
 * builds the run, writes the server config into the save folder beforehand when one is given, and
 * skips the tutorial. Rows flattens leaderboard entries into the texts look prints, and GameOver
 * stands in for the end of a Timed game. Friends and server players are fed in before sign-in, or
 * through server-players.json before a refresh.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The start's social jobs through the host's scene and typed commands: the leaderboards, Facebook
/// and Twitter, free coins, ads and offers, the version check and the HTTP examples.
/// </summary>
public class HostSocialTests : EngineTest
{
	// A first run with the tutorial skipped, on the main menu; the server's config, if given, first.
	private void Start(string serverConfig = null)
	{
		// The save folder has to exist before the config is written. The config has to be there
		// before Build, because the version test sees its dialog straight after Start.
		Directory.CreateDirectory(saveFolder);
		if (serverConfig != null)
			File.WriteAllText(Path.Combine(saveFolder, "server-config.json"), serverConfig);
		Build();
		// Settle comes before the skip so that the tutorial screen is up to be clicked.
		commands.Settle();
		commands.Run("click Tutorial/Skip");
	}

	// Each row's shown texts, as look prints them.
	private static string[] Rows(FriendsList list)
	{
		// Each row's labels with empty text are left out before the join, so a row reads as a
		// single spaced line such as "1st You 1,234 Info", with no gaps where a label is blank.
		return list.GetComponentsInChildren<LeaderboardEntry>().Select(row => string.Join(" ",
			row.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => l.text))).ToArray();
	}

	// The game over screen as a Timed game leaves it: its last mode and the mode's board.
	private void GameOver()
	{
		// The board stat and the last mode are set before the screen is pushed, so the game over
		// screen is built around the Timed board. Settle then lets it finish showing.
		Statistics.GetInstance().Record(StatNames.LastGameModePlayed, (long)GameFlowController.GameModeType.Timed);
		scene.Score.gameOverLeaderboard.LeaderboardStat = StatNames.RecentHighScoreTimed;
		scene.Flow.PushMenu(scene.GameOverScreen, null);
		commands.Settle();
	}

	[Fact]
	public void EachModeHasItsWeeklyBoardWithThePlayersScore()
	{
		Start();
		Statistics.GetInstance().Record(StatNames.RecentHighScoreTimed, 1234);
		commands.Run("click Main Menu/Leaderboard");
		// Before any Facebook sign-in, the board holds the player's own row and a log-in row. The
		// player's high score is kept apart per mode, so it shows only on the Timed tab.
		Assert.Equal(new[] { "1st You No score this week Info", "Log in with Facebook" }, Rows(scene.Friends));
		commands.Run("click Leaderboard/Modes/Timed");
		Assert.Equal("1st You 1,234 Info", Rows(scene.Friends)[0]);
		commands.Run("click Leaderboard/Modes/Skull");
		Assert.Equal("1st You No score this week Info", Rows(scene.Friends)[0]);
		// No Game Center button exists on the leaderboard screen.
		Assert.Null(GameObject.Find("Leaderboard/Game Center"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LastModePlayedIsTheBoardShownAndATabPickedStaysAfterInfo()
	{
		Start();
		// The last mode played picks the tab the board opens on, here Timed with 77.
		scene.Flow.SetTimedMode();
		Statistics.GetInstance().Record(StatNames.RecentHighScoreTimed, 77);
		Statistics.GetInstance().Record(StatNames.RecentHighScoreEasy, 300);
		commands.Run("click Main Menu/Leaderboard");
		Assert.Equal("1st You 77 Info", Rows(scene.Friends)[0]);
		commands.Run("click Leaderboard/Modes/Easy");
		commands.Run("click Leaderboard/Panel/Friends/Row 1/Info");
		// Coming back from Info keeps the Easy tab picked, not the last mode played, so the rows
		// show the Easy score of 300.
		commands.Run("back");
		Assert.Equal(new[] { "1st You 300 Info", "Log in with Facebook" }, Rows(scene.Friends));
	}

	[Fact]
	public void FacebookSignInFromTheLeaderboardBringsThePlayerAndFriendsAndInvitesOne()
	{
		FacebookFriends("Ann Friend", "Bob Friend");
		Start();
		commands.Run("click Main Menu/Leaderboard");
		// Row 2 is the log-in row. Signing in from it prints the FacebookLoggedIn event and
		// replaces the row with the player's name, an invite header and one invite row per friend.
		Assert.Contains("trackEvent(FacebookLoggedIn)", Printed(() => commands.Run("click Leaderboard/Panel/Friends/Row 2/Log In")));
		Assert.Equal(new[] { "1st " + PlayerName + " No score this week Info", "Invite your friends", "Ann Friend Invite", "Bob Friend Invite" }, Rows(scene.Friends));

		// Row 4 is the second friend. Inviting sends the invite text and counts one person
		// invited.
		string printed = Printed(() => commands.Run("click Leaderboard/Panel/Friends/Row 4/Invite"));
		Assert.Contains("inviteFriend(100000000000003, Come play with me!, Join me and try to beat my score.)", printed);
		Assert.Equal(1, Statistics.GetInstance().GetLong(StatNames.NumberOfPeopleInvited));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RefreshBringsAFriendsNewScore()
	{
		FacebookFriends("Ann Friend", "Bob Friend");
		Start();
		Statistics.GetInstance().Record(StatNames.RecentHighScoreEasy, 500);
		commands.Run("click Main Menu/Leaderboard");
		commands.Run("click Leaderboard/Panel/Friends/Row 2/Log In");
		// Ann's score is stamped with the current time, so it counts for this week. Refresh
		// reloads the players, which puts Ann at 900 above the player at 500 and takes her out of
		// the invite rows.
		File.WriteAllText(Path.Combine(saveFolder, "server-players.json"), "{\"ann\":{\"fb\":\"100000000000002\",\"RecentHighScoreEasy\":900,\"RecentHighScoreEasyTimestamp\":" + Utils.TimeSinceEpoch() + "}}");
		commands.Run("click Leaderboard/Refresh");
		Assert.Equal(new[] { "1st Ann Friend 900 Info", "2nd " + PlayerName + " 500 Info", "Invite your friends", "Bob Friend Invite" }, Rows(scene.Friends));
	}

	[Fact]
	public void EnlargeGrowsTheListAndLeavingTheScreenShrinksIt()
	{
		Start();
		commands.Run("click Main Menu/Leaderboard");
		UIPanel panel = scene.Friends.transform.parent.GetComponent<UIPanel>();
		// Enlarge raises the clip height from 300 to 420 and the first row's y from 120 to 180.
		// That is half of the 120 added. Leaving the screen and coming back restores both values.
		commands.Run("click Leaderboard/Enlarge");
		Assert.Equal(420, panel.clipRange.w);
		Assert.Equal(180, scene.Friends.transform.GetChild(0).localPosition.y);
		commands.Run("back");
		commands.Run("click Main Menu/Leaderboard");
		Assert.Equal(300, panel.clipRange.w);
		Assert.Equal(120, scene.Friends.transform.GetChild(0).localPosition.y);
	}

	// The player's own rank and past weeks come from the stats; a friend's score from an earlier
	// week is none this week, on the row and on the graph.
	[Fact]
	public void InfoShowsThePlayersWeeksAsABarGraph()
	{
		FacebookFriends("Ann Friend");
		Start();
		Statistics.GetInstance().Record(StatNames.RecentHighScoreEasy, 300);
		Statistics.GetInstance().RecordByString("HistoryHighScoreEasy1", 150);
		Statistics.GetInstance().Record(StatNames.GameRank, 2);
		// Ann's timestamp is 60 seconds before the current term starts, so her 900 is last week's.
		// Her row reads "No score this week", and this week's bar is 0 beside her 600 history.
		File.WriteAllText(Path.Combine(saveFolder, "server-players.json"), "{\"ann\":{\"fb\":\"100000000000002\",\"GameRank\":7,\"RecentHighScoreEasy\":900,\"RecentHighScoreEasyTimestamp\":"
			+ (LeaderboardManager.CurrentTermStart() - 60) + ",\"HistoryHighScoreEasy1\":600}}");
		commands.Run("click Main Menu/Leaderboard");
		commands.Run("click Leaderboard/Panel/Friends/Row 2/Log In");
		Assert.Equal("2nd Ann Friend No score this week Info", Rows(scene.Friends)[1]);
		commands.Run("click Leaderboard/Panel/Friends/Row 2/Info");
		BarGraph graph = scene.LeaderboardInfoPopup.GetComponentInChildren<BarGraph>();
		Assert.Equal(new[] { "0", "600", "0", "0", "0" }, graph.barLabels.Select(l => l.text));
		Assert.Equal("Rank 7", graph.rankLabel.text);
		commands.Run("back");
		commands.Run("click Leaderboard/Panel/Friends/Row 1/Info");
		Assert.Equal("Leaderboard Info", Top);
		Assert.Equal(new[] { "300", "150", "0", "0", "0" }, graph.barLabels.Select(l => l.text));
		// Bar heights scale so that the best week is 100. The player's 300 gives 100 and 150 gives
		// 50.
		Assert.Equal(new[] { 100.0f, 50.0f, 0, 0, 0 }, graph.bars.Select(b => b.localScale.y));
		Assert.Equal(PlayerName, graph.nameLabel.text);
		Assert.Equal("Rank 2", graph.rankLabel.text);
		commands.Run("back");
		// Leaving Info goes back to the leaderboard rather than further down the stack.
		Assert.Equal("Leaderboard", Top);
	}

	[Fact]
	public void CountdownShowsTheTimeToTheWeeklyReset()
	{
		Start();
		commands.Run("click Main Menu/Leaderboard");
		// The pattern accepts singular or plural units, so "1 day" and "2 days" both match.
		Match shown = Regex.Match(commands.Look(), @"New week in (\d+) days?, (\d+) hours? and (\d+) minutes?");
		Assert.True(shown.Success);
		long left = LeaderboardManager.CurrentTermStart() + LeaderboardManager.TermLength() - Utils.TimeSinceEpoch();
		// Converts the shown text to seconds. For example, 2 days, 3 hours and 5 minutes is 172800
		// + 10800 + 300 = 183900. The text carries only whole minutes and time passes before
		// `left` is taken, so up to 120 seconds of difference is allowed.
		long shownLeft = long.Parse(shown.Groups[1].Value) * 86400 + long.Parse(shown.Groups[2].Value) * 3600 + long.Parse(shown.Groups[3].Value) * 60;
		Assert.InRange(left - shownLeft, 0, 120);
	}

	[Fact]
	public void FacebookSignInFromTheGameOverScreenShowsThePostButtonAndThePlayer()
	{
		Start();
		GameOver();
		Assert.Contains("Log in with Facebook", commands.Look());
		// The Post Score button exists only under Logged In, and only after signing in.
		Assert.Null(GameObject.Find("Game Over/Facebook/Logged In/Post Score"));
		commands.Run("click Game Over/Facebook/Logged Out/Log In");
		Assert.NotNull(GameObject.Find("Game Over/Facebook/Logged In/Post Score"));
		Assert.Null(GameObject.Find("Game Over/Facebook/Logged Out/Log In"));
		// Once signed in, the game over board shows the player under their Facebook name.
		Assert.Equal(new[] { "1st " + PlayerName + " No score this week Info" }, Rows(scene.Score.gameOverLeaderboard));
		// Back from a row's Info, the rows show as they did.
		commands.Run("click Game Over/Leaderboard/Row 1/Info");
		commands.Run("back");
		Assert.Equal(new[] { "1st " + PlayerName + " No score this week Info" }, Rows(scene.Score.gameOverLeaderboard));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MainMenuFromTheGameOverScreenGoesOnWithNoInterstitialLoaded()
	{
		Start();
		GameOver();
		commands.Run("click Game Over/Main Menu");
		Assert.Equal("Main Menu", Top);
		// With no interstitial loaded, going to the main menu leaves it as the only screen on the
		// stack.
		Assert.Single(scene.ScreenStack);
	}

	// The store's list of entries, where the free coins are.
	private string StoreList()
	{
		commands.Run("click Main Menu/Store");
		// The path of the store's scrolling panel lets the tests click entries by name under it.
		return Commands.PathOf(StoreSelectionManager.GetInstance().scrollingPanel.transform);
	}

	[Fact]
	public void LikeAndFollowPayCoinsOncePerNetwork()
	{
		Start();
		string list = StoreList();
		Assert.Contains("Like Us: 500 free coins", commands.Look());
		Assert.Contains("launchFacebook()", Printed(() => commands.Run("click " + list + "/Like Us")));
		// The reward dialog shows only after two seconds of waiting. Accepting it removes the
		// entry, so each network pays once, and the two together give 1000 coins.
		commands.Run("wait 2");
		Assert.Contains("Thanks! You earned 500 coins.", commands.Look());
		commands.Run("click Confirmation Dialog/Accept");
		Assert.Null(GameObject.Find(list + "/Like Us"));
		Assert.Contains("launchTwitter()", Printed(() => commands.Run("click " + list + "/Follow Us")));
		commands.Run("wait 2");
		commands.Run("click Confirmation Dialog/Accept");
		Assert.Null(GameObject.Find(list + "/Follow Us"));
		Assert.Equal(1000, Has(TransactionalNames.CoinCount));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TapjoyOffersOpen()
	{
		Start();
		string list = StoreList();
		Assert.Contains("tapjoyShowOffers()", Printed(() => commands.Run("click " + list + "/Offers")));
		// Opening the offers leaves the store on top.
		Assert.Equal("Store", Top);
	}

	[Fact]
	public void MoreGamesShowsTheHouseAdsWithNoInterstitialLoaded()
	{
		Start();
		commands.Run("click Main Menu/More Games");
		Assert.Equal("More Games", Top);
		// Clicking Get prints the URL it opens, and back returns to the main menu.
		Assert.Contains("OpenURL: http://www.example.com/games", Printed(() => commands.Run("click More Games/Get")));
		commands.Run("back");
		Assert.Equal("Main Menu", Top);
	}

	/// <summary>
	/// The running version is 1.8.0, as the options screen shows, so 1.8 is not newer and is not
	/// offered. 1.10 is offered, which shows the parts are compared as numbers: as text, "1.10"
	/// would sort before "1.9".
	/// </summary>
	[Theory]
	[InlineData("{\"version\":\"1.9\"}", true)]
	[InlineData("{\"version\":\"1.8\"}", false)]
	[InlineData("{\"version\":\"1.10\"}", true)]
	[InlineData("{\"version\":\"1.8.1\"}", true)]
	public void NewerVersionInTheServerConfigOffersTheStore(string config, bool offered)
	{
		Start(config);
		// The dialog is on top right after Start only when the config's version is newer.
		Assert.Equal(offered, Top == "Confirmation Dialog");
		if (offered)
		{
			Assert.Contains("A new version is available. Update now?", commands.Look());
			Assert.Contains("goToStore()", Printed(() => commands.Run("click Confirmation Dialog/Accept")));
			Assert.Equal("Main Menu", Top);
		}
		Assert.Empty(Engine.Exceptions);
	}

	// On a later run the saved config offers it again, once, after the tip and over the main menu.
	[Fact]
	public void LaterRunOffersTheNewVersionOnceAfterTheTip()
	{
		Start("{\"version\":\"1.9\"}");
		commands.Run("click Confirmation Dialog/Cancel");
		// The recorded games let the restart come back as a later run, which opens on the tip and
		// shows the saved config's offer after it.
		Statistics.GetInstance().Record(StatNames.TutorialGamesPlayed, 1);
		Statistics.GetInstance().Record(StatNames.TotalGamesPlayed, 1);
		Restart();
		Assert.Equal(new[] { "Tip", "Main Menu" }, scene.ScreenStack.Select(s => s.name));
		commands.Run("click Tip/Close");
		Assert.Equal(new[] { "Confirmation Dialog", "Main Menu" }, scene.ScreenStack.Select(s => s.name));
		commands.Run("click Confirmation Dialog/Cancel");
		// After Cancel and the wait, the offer does not come back, so the main menu is left alone
		// on the stack.
		commands.Run("wait 2");
		Assert.Equal(new[] { "Main Menu" }, scene.ScreenStack.Select(s => s.name));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OptionsShowTheVersionName()
	{
		Start();
		commands.Run("click Main Menu/Options");
		// Carriage returns are stripped so the match holds whatever line endings look uses.
		Assert.Contains("  Version\n  1.8.0\n", commands.Look().Replace("\r", ""));
	}

	/// <summary>
	/// Each case maps the example's host to a local server through HTTP_HOST_MAP. The last case
	/// leaves the map empty and expects the missing-address message and an HttpRequestException.
	/// </summary>
	[Theory]
	[InlineData("FetchStream", "nodes.example=127.0.0.1:18337", "Line 3 of 3 from the example server|Stream has finished")]
	[InlineData("WWWFormTest", "www.sample.example=127.0.0.1:18338", "name=\"hello\"|world|AAAA|Stream has finished")]
	[InlineData("WebSocketExample", "websocket.example=127.0.0.1:18888", "-> Hello|-> Hello again!|-> Goodbye")]
	[InlineData("FetchStream", null, "No example server: HTTP_HOST_MAP has no address for nodes.example:1337|HttpRequestException|Stream has finished")]
	public void ExampleRunsAgainstTheExampleServer(string example, string hostMap, string expected)
	{
		Start();
		// The variable is set after Start and cleared in the finally block, so later tests never
		// see this case's mapping.
		Environment.SetEnvironmentVariable("HTTP_HOST_MAP", hostMap);
		// The expected output is split on '|'. Each part must appear somewhere in what the run
		// prints, and the last part is also passed to Printed.
		string[] parts = expected.Split('|');
		string printed;
		try { printed = Printed(() => commands.Run("example " + example), parts.Last()); }
		finally { Environment.SetEnvironmentVariable("HTTP_HOST_MAP", null); }
		foreach (string part in parts)
			Assert.Contains(part, printed);
		// The example leaves a scene object named after itself.
		Assert.NotNull(GameObject.Find(example));
	}
}
