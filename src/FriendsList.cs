using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The weekly leaderboard of one stat: the players ranked by score, the local player among them,
/// then, when signed in to Facebook, a divider and the friends who don't play yet (with invites),
/// or else a row to sign in. Rows are made from rowPrefab and laid out down from the top of the
/// list's height. The rows are built again when the Facebook sign-in changes.
/// </summary>
public class FriendsList : MonoBehaviour
{
	public class Friend
	{
		public enum AccountType { Facebook, GameCenter, Local }

		public AccountType account;
		/// <summary>
		/// Facebook or Game Center ID; null marks a divider or sign-in row.
		/// </summary>
		public string id;
		public string name;
		public string backendID;
		/// <summary>
		/// This week's score; -1 for a friend who doesn't play, or a LeaderboardEntry row kind.
		/// </summary>
		public long score;
		public long gameRank;
		public bool isLocalPlayer;
		public bool showBadge;
	}

	public GameObject rowPrefab;
	public float rowHeight;
	public float height;
	public ProfilePictureCache pictureCache;
	private StatNames leaderboardStat;

	private List<LeaderboardEntry> rows = new List<LeaderboardEntry>();
	private bool refreshPending;
	private bool forceReload;
	private bool facebookLoggedIn;

	/// <summary>
	/// Setting the stat shows its leaderboard.
	/// </summary>
	public StatNames LeaderboardStat
	{
		get { return leaderboardStat; }
		set
		{
			leaderboardStat = value;
			Refresh(false);
		}
	}

	/// <summary>
	/// The rows are built on the next frame the list is active; force reloads the scores.
	/// </summary>
	public void Refresh(bool force)
	{
		refreshPending = true;
		forceReload |= force;
	}

	public void Clear()
	{
		StopAllCoroutines();
		refreshPending = false;
		foreach (LeaderboardEntry row in rows)
		{
			Destroy(row.gameObject);
		}
		rows.Clear();
	}

	public void ChangeHeight(float newHeight)
	{
		height = newHeight;
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].transform.localPosition = new Vector3(0f, height / 2f - rowHeight * (i + 0.5f), 0f);
		}
	}

	public void ToggleFacebookLogin()
	{
		FacebookInterface facebook = FacebookInterface.GetInstance();
		if (facebook.LoggedIn())
		{
			facebook.Logout();
		}
		else
		{
			facebook.Login();
		}
	}

	// A screen shown again turns on every part of every row; the rows are laid out again.
	private void OnEnable()
	{
		if (rows.Count > 0)
		{
			Refresh(false);
		}
	}

	private void Update()
	{
		if (rows.Count > 0 && FacebookInterface.GetInstance().LoggedIn() != facebookLoggedIn)
		{
			Refresh(true);
		}

		if (refreshPending)
		{
			refreshPending = false;
			StopAllCoroutines();
			StartCoroutine(Load(forceReload));
			forceReload = false;
		}
	}

	private IEnumerator Load(bool force)
	{
		LeaderboardManager manager = LeaderboardManager.GetInstance();
		string mode = Statistics.StatNamesToString(leaderboardStat);
		facebookLoggedIn = FacebookInterface.GetInstance().LoggedIn();

		manager.LoadLeaderboard(mode, force);
		while (manager.LeaderboardLoading(mode))
		{
			yield return null;
		}
		manager.InsertLocalScore(mode, Statistics.GetInstance().GetLong(leaderboardStat));

		List<Friend> friends = new List<Friend>();
		List<string> playing = new List<string>();
		foreach (KeyValuePair<string, LeaderboardManager.Entry> pair in manager.GetLeaderboard(mode))
		{
			Dictionary<string, string> fields = pair.Value.fields;
			Friend friend = new Friend();
			friend.backendID = pair.Key;
			friend.name = pair.Value.name;
			friend.isLocalPlayer = pair.Value.isLocalPlayer;
			friend.score = GetField(fields, mode);
			// A score from before this week's term counts as none this week.
			long timestamp = GetField(fields, mode + "Timestamp");
			if (timestamp != 0 && timestamp < LeaderboardManager.CurrentTermStart())
			{
				friend.score = 0;
			}
			friend.gameRank = GetField(fields, Statistics.StatNamesToString(StatNames.GameRank));
			friend.showBadge = GetField(fields, Statistics.TransactionalNamesToString(TransactionalNames.ElitePackUnlocked)) > 0;
			if (fields.ContainsKey("fb"))
			{
				friend.account = Friend.AccountType.Facebook;
				friend.id = fields["fb"];
				playing.Add(friend.id);
			}
			else if (fields.ContainsKey("gc"))
			{
				friend.account = Friend.AccountType.GameCenter;
				friend.id = fields["gc"];
			}
			else
			{
				friend.account = Friend.AccountType.Local;
				friend.id = pair.Key;
			}
			friends.Add(friend);
		}
		friends.Sort(delegate(Friend a, Friend b) { return b.score.CompareTo(a.score); });

		if (facebookLoggedIn)
		{
			int ranked = friends.Count;
			foreach (KeyValuePair<string, string> fbFriend in FacebookInterface.GetInstance().FriendList)
			{
				if (!playing.Contains(fbFriend.Key))
				{
					Friend invite = new Friend();
					invite.account = Friend.AccountType.Facebook;
					invite.id = fbFriend.Key;
					invite.name = fbFriend.Value;
					invite.score = -1;
					friends.Add(invite);
				}
			}
			if (friends.Count > ranked)
			{
				Friend divider = new Friend();
				divider.score = LeaderboardEntry.DIVIDER_ENTRY;
				friends.Insert(ranked, divider);
			}
		}
		else
		{
			Friend login = new Friend();
			login.score = LeaderboardEntry.FACEBOOK_ENTRY;
			friends.Add(login);
		}

		// Rows are reused; missing ones are made, spare ones removed.
		for (int i = 0; i < friends.Count; i++)
		{
			if (i == rows.Count)
			{
				GameObject row = NGUITools.AddChild(gameObject, rowPrefab);
				foreach (LeaderboardFacebookLoginButton button in row.GetComponentsInChildren<LeaderboardFacebookLoginButton>(true))
				{
					button.friendsList = this;
				}
				rows.Add(row.GetComponent<LeaderboardEntry>());
			}
			rows[i].Setup(i, friends[i], leaderboardStat, pictureCache);
		}
		while (rows.Count > friends.Count)
		{
			Destroy(rows[friends.Count].gameObject);
			rows.RemoveAt(friends.Count);
		}
		ChangeHeight(height);
	}

	private long GetField(Dictionary<string, string> fields, string key)
	{
		string value;
		return fields.TryGetValue(key, out value) ? long.Parse(value) : 0;
	}
}
