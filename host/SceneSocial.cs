using System;
using UnityEngine;

/// <summary>
/// The social part: the leaderboard screen (each mode's weekly board with the player and the
/// Facebook friends, refresh, enlarge, the info popup, the countdown to the new week), Facebook
/// sign-in, posts and tweets on the game over screen, free coins for a like or a follow and the
/// Tapjoy offers in the store, the more-games button with its house-ad menu, the version name on
/// the options screen; and the example scripts, each made on request (see ExampleServer).
/// </summary>
public partial class Scene
{
	// The coins a like, a follow or a +1 pays, from the store's list or the coin store alike.
	private const int FreeCoins = 500;

	public FriendsList Friends;
	private GameObject leaderboardRow;
	private ProfilePictureCache pictures;

	private void BuildSocial()
	{
		pictures = Root("Profile Pictures").AddComponent<ProfilePictureCache>();
		leaderboardRow = Row();

		// A tab a mode; the mode last played is chosen when the screen shows.
		GameObject tabs = Child<ScrollingSelectionManager>(LeaderboardScreen, "Modes").gameObject;
		UIPanel panel = Child<UIPanel>(LeaderboardScreen, "Panel");
		panel.clipRange = new Vector4(0, 0, 400, 300);
		Friends = Board(Child<FriendsList>(panel.gameObject, "Friends"), panel.clipRange.w);
		string[] modes = { "Easy", "Normal", "Timed", "Survival", "Zen", "Quickplay", "Fungus", "Cupcake" };
		StatNames[] stats = { StatNames.RecentHighScoreEasy, StatNames.RecentHighScore, StatNames.RecentHighScoreTimed, StatNames.RecentHighScoreCountdown,
			StatNames.RecentHighScoreZen, StatNames.RecentHighScoreQuickplay, StatNames.RecentHighScoreFungus, StatNames.RecentHighScoreCupcake };
		for (int i = 0; i < modes.Length; i++)
		{
			string name = modes[i] == "Survival" ? "Skull" : modes[i];
			ChangeLeaderboardOnSelection tab = Button<ChangeLeaderboardOnSelection>(tabs, name, name);
			tab.transform.localPosition = new Vector3(120 * i, 0, 0);
			tab.stat = stats[i];
			tab.friendsList = Friends;
			ScrollingSelectionItem item = tab.gameObject.AddComponent<ScrollingSelectionItem>();
			item.snapToMe = true;
			item.isDefault = i == 0;
			item.savedStorageKey = "lastGameMode";
			item.savedStorageValue = modes[i];
		}
		Button<RefreshLeaderboardButton>(LeaderboardScreen, "Refresh", "Refresh").friendsList = Friends;
		LeaderboardIncreaseSize enlarge = Button<LeaderboardIncreaseSize>(LeaderboardScreen, "Enlarge", "Enlarge");
		enlarge.leaderboardPanel = panel;
		enlarge.friendsList = Friends;
		enlarge.extendedSize = new Vector4(0, -60, 400, 420);
		LeaderboardCountdown countdown = Child<LeaderboardCountdown>(LeaderboardScreen, "Countdown");
		countdown.countdownFormatString = "LeaderboardCountdown";
		countdown.label = Label(countdown.gameObject, "Text");
		// Removes itself: Game Center is not on this platform.
		Button<GameCenterButton>(LeaderboardScreen, "Game Center", "Game Center");

		// A player's last five weeks, from a row's Info button.
		BarGraph graph = Child<BarGraph>(LeaderboardInfoPopup, "Graph");
		graph.nameLabel = Label(graph.gameObject, "Name");
		graph.rankLabel = Label(graph.gameObject, "Rank");
		graph.picture = Picture(graph.gameObject);
		graph.bars = new Transform[5];
		graph.barLabels = new UILabel[5];
		for (int i = 0; i < 5; i++)
		{
			graph.bars[i] = Child<UISprite>(graph.gameObject, "Bar " + (i + 1)).transform;
			graph.barLabels[i] = Label(graph.gameObject, "Score " + (i + 1));
		}

		// The game over screen's board, Facebook and Twitter.
		Board(Score.gameOverLeaderboard, 180);
		GameOverLoginCheck check = Child<GameOverLoginCheck>(GameOverScreen, "Facebook");
		check.facebookInterface = Facebook;
		check.loggedInObjs = Child(check.gameObject, "Logged In");
		check.loggedOutObjs = Child(check.gameObject, "Logged Out");
		Button<FacebookPostScoreButton>(check.loggedInObjs, "Post Score", "Post to Facebook");
		FacebookLoginGameOver login = Button<FacebookLoginGameOver>(check.loggedOutObjs, "Log In", "Log in with Facebook");
		login.facebook = Facebook;
		login.loginMonitor = check;
		Button<TwitterPostScoreButton>(GameOverScreen, "Tweet", "Tweet");

		// Free coins at the end of the store's list: a like or a follow pays once, as its entry goes
		// once claimed; and the Tapjoy offer wall.
		ScrollingPanel offers = StoreScreen.GetComponent<StoreSelectionManager>().scrollingPanel;
		foreach (PayCoinsForSocialActionButton.ActionType action in new[] { PayCoinsForSocialActionButton.ActionType.FacebookLike, PayCoinsForSocialActionButton.ActionType.TwitterFollow })
		{
			bool like = action == PayCoinsForSocialActionButton.ActionType.FacebookLike;
			PayCoinsForSocialActionButton pay = Offer(offers, like ? "Like Us" : "Follow Us", FreeCoins + " free coins").AddComponent<PayCoinsForSocialActionButton>();
			pay.action = action;
			pay.stat = like ? TransactionalNames.FacebookCoinsUsed : TransactionalNames.TwitterCoinsUsed;
			pay.gameObject.AddComponent<FilterByUpgrade>().stat = pay.stat;
			pay.coinPayout = FreeCoins;
		}
		Offer(offers, "Offers", "free coins for trying apps").AddComponent<TapjoyButton>();

		// More games: an interstitial when one is loaded, else the house ads.
		GameObject moreGames = ScreenRoot("More Games");
		Label(moreGames, "Text", "More games from us");
		Button<GoToWebLink>(moreGames, "Get", "Get It").url = "http://www.example.com/games";
		Button<GoToPreviousMenu>(moreGames, "Back", "Back").parentMenu = moreGames;
		Button<ChartboostButton>(MainMenu, "More Games", "More Games").houseAdMenu = moreGames;

		PrintVersionName version = Child<PrintVersionName>(OptionsScreen, "Version");
		Label(version.gameObject, "Caption", "Version");
		version.label = Label(version.gameObject, "Text");
	}

	private FriendsList Board(FriendsList list, float height)
	{
		list.rowPrefab = leaderboardRow;
		list.rowHeight = 60;
		list.height = height;
		list.pictureCache = pictures;
		return list;
	}

	private ProfilePicture Picture(GameObject parent)
	{
		ProfilePicture picture = Child<UITexture>(parent, "Picture").gameObject.AddComponent<ProfilePicture>();
		picture.Cache = pictures;
		return picture;
	}

	/// <summary>A leaderboard row with every part LeaderboardEntry shows or hides.</summary>
	private GameObject Row()
	{
		GameObject row = Prefab("Row");
		LeaderboardEntry entry = row.AddComponent<LeaderboardEntry>();
		entry.firstPlaceBackgroundSprites = new[] { Child<UISprite>(row, "Background First") };
		entry.otherPlaceBackgroundSprites = new[] { Child<UISprite>(row, "Background") };
		entry.facebookEntrySprites = new[] { Child<UISprite>(row, "Facebook Background") };
		entry.placeShadow = Child<UISprite>(row, "Place Shadow");
		Func<string, UISprite> medal = text => { UISprite sprite = Child<UISprite>(row, text); Label(sprite.gameObject, "Label", text); return sprite; };
		entry.firstPlace = medal("1st");
		entry.secondPlace = medal("2nd");
		entry.thirdPlace = medal("3rd");
		entry.positionLabel = Label(row, "Place");
		entry.picture = Picture(row);
		entry.nameTexture = Child<DynamicTexture>(row, "Name");
		entry.eliteBadgeRoot = Child(row, "Elite");
		Label(entry.eliteBadgeRoot, "Label", "Elite");
		entry.scoreLabel = Label(row, "Score");
		entry.noScoreThisWeekText = "NoScoreThisWeek";
		entry.infoButton = Button<LeaderboardInfoButton>(row, "Info", "Info");
		entry.firstPlaceInfo = Child<UISprite>(entry.infoButton.gameObject, "First Place");
		entry.otherPlaceInfo = Child<UISprite>(entry.infoButton.gameObject, "Other Place");
		entry.infosprite = Child<UISprite>(entry.infoButton.gameObject, "Icon");
		entry.facebookInvite = Child<UISprite>(row, "Invite Art");
		entry.inviteButton = Button<FacebookInviteButton>(row, "Invite", "Invite");
		entry.divider = Child(row, "Divider");
		Label(entry.divider, "Label", "Invite your friends");
		entry.facebookLoginButton = Button<LeaderboardFacebookLoginButton>(row, "Log In", "Log in with Facebook").gameObject;
		LeaderboardRowView view = row.AddComponent<LeaderboardRowView>();
		view.nameTexture = entry.nameTexture;
		view.nameLabel = Label(entry.nameTexture.gameObject, "Label");
		return row;
	}

	/// <summary>An entry at the end of a store list.</summary>
	private static GameObject Offer(ScrollingPanel panel, string name, string caption)
	{
		int place = panel.GetComponentsInChildren<ScrollingPanelContents>(true).Length;
		GameObject entry = Button(panel.gameObject, name, name + ": " + caption);
		entry.transform.localPosition = panel.scrollHorizontal ? new Vector3(panel.childSpacing * place, 0, 0) : new Vector3(0, -panel.childSpacing * place, 0);
		entry.AddComponent<ScrollingPanelContents>();
		return entry;
	}

	/// <summary>The example scripts, each on an object made on request.</summary>
	public void StartExample(string name)
	{
		string host;
		if (!ExampleServer.Hosts.TryGetValue(name, out host))
		{
			Console.WriteLine("No example " + name + ". Examples: " + string.Join(", ", ExampleServer.Hosts.Keys));
			return;
		}
		string address = ExampleServer.Address(host);
		if (address == null)
			Console.WriteLine("No example server: HTTP_HOST_MAP has no address for " + host + ", so the example asks for the name as it is.");
		else
			ExampleServer.Start(address);
		new GameObject(name).AddComponent(typeof(FetchStream).Assembly.GetType(name));
	}
}

/// <summary>
/// The renderer's part for a leaderboard row: the name the platform draws into the row's texture
/// shows as a label, and the row is named by its place (Row 1, Row 2...) so a click can reach it.
/// </summary>
public class LeaderboardRowView : MonoBehaviour
{
	public DynamicTexture nameTexture;
	public UILabel nameLabel;

	private void LateUpdate()
	{
		nameLabel.text = nameTexture.Text;
		for (int i = 0; i < transform.parent.childCount; i++)
		{
			if (transform.parent.GetChild(i) == transform)
				name = "Row " + (i + 1);
		}
	}
}
