using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlatformTests : EngineTest
{
	Statistics stats;

	// Statistics, the backend on "Network Monitor" and the leaderboard manager, as the scene holds them.
	void Scene()
	{
		stats = new GameObject("Statistics").AddComponent<Statistics>();
		LeaderboardManager manager = new GameObject("Leaderboards").AddComponent<LeaderboardManager>();
		manager.backend = new GameObject("Network Monitor").AddComponent<BackendInterface>();
		manager.facebook = FacebookInterface.GetInstance();
	}

	// A leaderboard showing stat, with a row prefab holding every part LeaderboardEntry sets.
	FriendsList Leaderboard(StatNames stat)
	{
		GameObject prefab = Engine.CreatePrefab("Row");
		LeaderboardEntry entry = prefab.AddComponent<LeaderboardEntry>();
		entry.noScoreThisWeekText = "NoScore";
		Fill(entry, prefab.transform);
		entry.picture.gameObject.AddComponent<UITexture>();
		FriendsList list = new GameObject("Leaderboard").AddComponent<FriendsList>();
		list.rowPrefab = prefab;
		list.rowHeight = 60;
		list.height = 400;
		list.pictureCache = list.gameObject.AddComponent<ProfilePictureCache>();
		list.LeaderboardStat = stat;
		return list;
	}

	// Each row as "place.name:score", "name:invite", "-" (divider) or "login".
	static string[] Rows(FriendsList list)
	{
		return list.GetComponentsInChildren<LeaderboardEntry>().Select(e =>
			e.divider.activeSelf ? "-" : e.facebookLoginButton.activeSelf ? "login"
			: e.facebookInvite.gameObject.activeSelf ? e.nameTexture.Text + ":invite"
			: (e.firstPlace.gameObject.activeSelf ? "1." : e.secondPlace.gameObject.activeSelf ? "2." : e.thirdPlace.gameObject.activeSelf ? "3." : e.positionLabel.text + ".")
				+ e.nameTexture.Text + ":" + e.scoreLabel.text).ToArray();
	}

	[Theory]
	[InlineData(PurchaseManager.PurchaseSKU.CoinPackSku2, "coins_25000", TransactionalNames.CoinCount, 25000, false)]
	[InlineData(PurchaseManager.PurchaseSKU.ElitePackSku, "elitepack", TransactionalNames.ElitePackUnlocked, 1, true)]
	public void PurchaseIsCreditedOnlyOncePaid(PurchaseManager.PurchaseSKU sku, string billingSku, TransactionalNames stat, int amount, bool staysOwned)
	{
		Scene();
		PurchaseManager store = PurchaseManager.GetInstance();
		store.RequestPurchase(sku);
		Assert.Equal(0, stats.GetTransactional(stat));

		AndroidDevice.Activity.MarkPaidForTest(billingSku);
		Assert.False(store.GetItemPurchased(sku));
		store.RequestPurchase(sku);
		Assert.Equal(amount, stats.GetTransactional(stat));
		Assert.Equal(staysOwned, store.GetItemPurchased(sku));
	}

	// Last week's score moves into the history (older entries down one) and the week starts empty;
	// the history entry before it may be less than a week older, yet from an earlier term.
	[Theory]
	[InlineData(6, true)]
	[InlineData(0, false)]
	public void WeeklyScoreRollsIntoHistory(int daysBeforeTerm, bool rolls)
	{
		long term = LeaderboardManager.CurrentTermStart(), recentTime = term - daysBeforeTerm * 86400L;
		Scene();
		stats.Record(StatNames.RecentHighScore, 500);
		stats.RecordByString("RecentHighScoreTimestamp", recentTime);
		stats.RecordByString("HistoryHighScore1", 300);
		stats.RecordByString("HistoryHighScore1Timestamp", term - 8 * 86400L);
		stats.RecordByString("HistoryHighScore2", 100);
		Engine.Run(0.2f);

		Assert.Equal(rolls ? 0 : 500, stats.GetLong(StatNames.RecentHighScore));
		Assert.Equal(rolls ? 0 : recentTime, stats.GetLongByString("RecentHighScoreTimestamp"));
		Assert.Equal(new long[] { rolls ? 500 : 300, rolls ? 300 : 100, rolls ? 100 : 0 },
			new[] { 1, 2, 3 }.Select(i => stats.GetLongByString("HistoryHighScore" + i)));
		Assert.Empty(Engine.Exceptions);
	}

	// Friends' scores from the server rank with the local player's; one from an earlier week counts
	// as none, and a friend with no score gets an invite.
	[Fact]
	public void LeaderboardRanksFriendsWithLocalPlayer()
	{
		long now = Utils.TimeSinceEpoch();
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "server-players.json"),
			"{\"a\":{\"fb\":\"100000000000002\",\"RecentHighScore\":900,\"RecentHighScoreTimestamp\":" + now + "},"
			+ "\"b\":{\"fb\":\"100000000000003\",\"RecentHighScore\":2000,\"RecentHighScoreTimestamp\":" + (LeaderboardManager.CurrentTermStart() - 60) + "}}");
		FacebookFriends("Ann Friend", "Bob Friend", "Cat Friend");
		Scene();
		stats.Record(StatNames.RecentHighScore, 500);
		FacebookInterface.GetInstance().Login();
		FriendsList list = Leaderboard(StatNames.RecentHighScore);
		Engine.Run(0.2f);

		Assert.Equal(new[] { "1.Ann Friend:900", "2." + PlayerName + ":500", "3.Bob Friend:NoScore", "-", "Cat Friend:invite" }, Rows(list));
		Assert.Empty(Engine.Exceptions);
	}
}
