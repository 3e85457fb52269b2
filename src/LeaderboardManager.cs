using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;

/// Singleton class to manage leaderboard loading.
public class LeaderboardManager : MonoBehaviour {
  /// Reference to FacebookInterface
  public FacebookInterface facebook;

  /// Reference to Backend
  public BackendInterface backend;

  /// Entry representing one user
  public class Entry {
    /// Name of user
    public string name;
    /// Dictionary containing mappings for all the fields on the leaderboard
    public Dictionary<string, string> fields;
    /// Indicates if this entry represents the local player
    public bool isLocalPlayer;
  }

  /// Singleton instance
  private static LeaderboardManager instance;

  /// Mapping of mode to leaderboard (leaderboard is dictionary mapping from
  /// Before Priritor ID to entry)
  private Dictionary<string, Dictionary<string, Entry>> leaderboardMap =
      new Dictionary<string, Dictionary<string, Entry>>();

  /// Mapping of mode to last time refreshed
  private Dictionary<string, float> lastSuccessfulRefresh =
      new Dictionary<string, float>();

  /// Mapping of modes to bool representing whether a load is in progress
  private Dictionary<string, bool> loadInProgress = new Dictionary<string, bool>();

  /// Number of seconds to wait before allowing a reload of leaderboard data
  private static readonly float MODE_REFRESH_DELAY = 300;

  /// Starting timestamp for week definition
  private static readonly long FIRST_TERM_START = 1349164800; // Tue, 02 Oct 2012 08:00:00 GMT

  /// Length in seconds of a term
  private static readonly long TERM_LENGTH = 604800; // 1 week

  /// Get singleton instance
  /// @return LeaderboardManager singleton
  public static LeaderboardManager GetInstance() {
    // Null until Awake has run on the scene instance.
    return instance;
  }

  /// Get the start time of the current term based on the current server time
  /// @return Server time of when the current term began
  public static long CurrentTermStart() {
    // Rounds down to a whole number of TERM_LENGTH weeks after FIRST_TERM_START. Example: now =
    // FIRST_TERM_START + 1,300,000 gives nTerms = 2 and a start of FIRST_TERM_START + 1,209,600.
    // Relies on now being at or after FIRST_TERM_START, since integer division truncates toward
    // zero.
    long now = Utils.TimeSinceEpoch();
    long dif = now - FIRST_TERM_START;
    long nTerms = dif / TERM_LENGTH;
    long currentTermStart = TERM_LENGTH * nTerms + FIRST_TERM_START;
    return currentTermStart;
  }

  /// Get the term length (one week)
  /// @return Value of a term
  public static long TermLength() {
    return TERM_LENGTH;
  }

  /// Callback for the first invocation of Awake()
  private void Awake() {
    Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
    instance = this;
  }

  /// Callback for first invocation of Start()
  IEnumerator Start() {
    // Stats are only read and cleared after the backend's first state sync has completed.
    yield return StartCoroutine(backend.WaitForFirstStateSync());
    // lets clear out our CurrentScore leaderboards for these games if they
    // are before the current week
    ClearStatIfOld(StatNames.RecentHighScore);
    ClearStatIfOld(StatNames.RecentHighScoreTimed);
    ClearStatIfOld(StatNames.RecentHighScoreCountdown);
    ClearStatIfOld(StatNames.RecentHighScoreEasy);
    ClearStatIfOld(StatNames.RecentHighScoreZen);
    ClearStatIfOld(StatNames.RecentHighScoreQuickplay);
    ClearStatIfOld(StatNames.RecentHighScoreFungus);
  }

  /// <summary>
  /// A zero timestamp means nothing has been recorded, so the stat is left alone. History must be
  /// pushed before the value and its timestamp are zeroed, because PushStatHistoryDown reads both.
  /// </summary>
  private void ClearStatIfOld(StatNames stat) {
    var currentTermStart = CurrentTermStart();
    var recentKey = Statistics.StatNamesToString(stat);
    var recentTimestampKey = recentKey + "Timestamp";
    var lastTimestamp = Statistics.GetInstance().GetLongByString(recentTimestampKey);

    // if the recorded timestamp is from before the current term, lets clear it
    if (lastTimestamp != 0 && lastTimestamp < currentTermStart) {

      // roll current week into the history list
      PushStatHistoryDown(stat);

      // clear out the last week they played
      Statistics.GetInstance().Record(stat, 0);
      Statistics.GetInstance().RecordByString(recentTimestampKey, 0);

    }
  }

  // this method handles balancing the history array by week
  private void PushStatHistoryDown(StatNames stat) {
    // History keys swap "Recent" for "History" in the stat name and add slots 1 to 4, with slot 1
    // the newest, each paired with a "Timestamp" key.
    string recentKey = Statistics.StatNamesToString(stat);
    string histKey = recentKey.Replace("Recent", "History");

    var stats = Statistics.GetInstance();

    long ourTimestamp = stats.GetLongByString(recentKey + "Timestamp");
    long histTimestamp = stats.GetLongByString(histKey + "1Timestamp");

    // Compares week indexes. An unset slot-1 timestamp of 0 gives a negative index, so any
    // recorded week rolls in.
    if ((ourTimestamp - FIRST_TERM_START) / TERM_LENGTH > (histTimestamp - FIRST_TERM_START) / TERM_LENGTH) {
      // roll history down by one week
      for (int i = 4; i > 1; i--) {
        // Runs from slot 4 down so each slot is copied before it is overwritten: 3 to 4, 2 to 3, 1
        // to 2. The old slot 4 is dropped.
        var nextHistKey = histKey + i;
        var nextHistKeyTimestamp = histKey + i + "Timestamp";
        var curHistKey = histKey + (i-1);
        var curHistKeyTimestamp = histKey + (i-1) + "Timestamp";

        long histVal = stats.GetLongByString(curHistKey);
        long histTimestampVal = stats.GetLongByString(curHistKeyTimestamp);
        stats.RecordByString(nextHistKey, histVal);
        stats.RecordByString(nextHistKeyTimestamp, histTimestampVal);
      }
      string ourTimestampKey = recentKey + "Timestamp";

      long ourVal = stats.GetLong(stat);
      long ourTimestampVal = stats.GetLongByString(ourTimestampKey);
      stats.RecordByString(histKey + 1, ourVal);
      stats.RecordByString(histKey + 1 + "Timestamp", ourTimestampVal);
    } else if (stats.GetLong(stat) > stats.GetLongByString(histKey + 1)) {
      // update the most recent stat
      long currentVal = stats.GetLong(stat);
      // Same week: slot 1 keeps the week's best, so a higher recent value replaces it along with
      // the recent timestamp.
      stats.RecordByString(histKey + 1, currentVal);
      stats.RecordByString(histKey + 1 + "Timestamp", ourTimestamp);
    }
  }

  /// Loads leaderboard if appropriate. Otherwise does nothing.
  public void LoadLeaderboard(string mode, bool forceReload) {
    // Check to see if a new load is needed
    if (forceReload || !lastSuccessfulRefresh.ContainsKey(mode)
        || (Time.realtimeSinceStartup - lastSuccessfulRefresh[mode]) > MODE_REFRESH_DELAY) {
      // lastSuccessfulRefresh is only set by LeaderboardLoaded, so until a load completes every
      // call starts another attempt; the coroutine drops it while one is in progress.
      StartCoroutine(LoadLeaderboardAfterFacebook(mode));
    }
  }

  /// Make the request string to get all required fields.
  /// Assumption: mode is no more than a single word.
  private string MakeFieldRequestString(string mode) {
    // Comma-separated field list, so mode must not contain a comma. Example for "RecentHighScore":
    // the mode, the elite-pack and game-rank names, "RecentHighScoreTimestamp", then
    // "HistoryHighScore1", "HistoryHighScore1Timestamp" and so on through slot 4.
    string requestStr = mode
        + ","
        + Statistics.TransactionalNamesToString(TransactionalNames.ElitePackUnlocked)
        + ","
        + Statistics.StatNamesToString(StatNames.GameRank)
        + ","
        + mode
        + "Timestamp";

    // add history fields
    var histMode = mode.Replace("Recent", "History");
    // Slots 1 to 4 match the ones PushStatHistoryDown maintains.
    for (int i = 1; i <= 4; i++) {
      var histVal = histMode + i;
      var histTimestampVal = histMode + i + "Timestamp";
      requestStr += "," + histVal + "," + histTimestampVal;
    }

    return requestStr;
  }

  /// Check to ensure both facebook friend list and gamecenter friends list
  /// are loaded before querying the backend for leaderboard results.
  private IEnumerator LoadLeaderboardAfterFacebook(string mode) {
    // At most one load per mode at a time; the flag stays set until LeaderboardLoaded clears it,
    // or below when nobody is logged in.
    if (!loadInProgress.ContainsKey(mode) ||
        (loadInProgress.ContainsKey(mode) && !loadInProgress[mode])) {
      loadInProgress[mode] = true;

      // Load list of friends if needed and not already loaded
      if (facebook.LoggedIn() && !facebook.FriendsLoaded) {
        facebook.LoadFriendList();
        // Polls once per frame until the friend list arrives.
        while (!facebook.FriendsLoaded) {
          yield return null;
        }
      }

      GameCenterInterface gameCenter = GameCenterInterface.GetInstance();
      if (gameCenter.LoggedIn) {
        while (!gameCenter.FriendsLoaded) {
          yield return null;
        }
      }

      // Query backend for leaderboard info
      if (facebook.LoggedIn() || gameCenter.LoggedIn) {
        // Completion arrives later through LeaderboardLoaded.
        backend.GetLeaderboard(mode, MakeFieldRequestString(mode),
            gameCenter.FriendListJson);
      } else {
        // No friend source, so nothing is requested and the mode is released for a later attempt.
        loadInProgress[mode] = false;
      }
    }
  }

  /// Callback for when backend load completes.
  public void LeaderboardLoaded(string mode,
      Dictionary<string, Dictionary<string, string>> users) {
    // The whole board for the mode is replaced, so a local entry from InsertLocalScore is dropped
    // by a reload. A null users still stores an empty board and counts as a successful refresh.
    Dictionary<string, Entry> leaderboard = new Dictionary<string, Entry>();

    if (users != null) {
      // Add in the extra info needed to each entry
      GameCenterInterface gameCenter = GameCenterInterface.GetInstance();

      var fbFriendList = facebook.FriendList;
      var gameCenterFriendList = gameCenter.FriendList;

      foreach (var user in users) {
        // The userID in the leaderboard is the Before Priritor ID, while
        // the FB and GC ID are contained within the fields.
        string userID = user.Key;

        Entry entry = null;

        // Try to get facebook first
        if (user.Value.ContainsKey("fb")) {
          string fbID = user.Value["fb"];

          // See if there is a facebook friend with this id
          if (fbFriendList.ContainsKey(fbID)) {
            string fbName = fbFriendList[fbID];
            entry = new Entry();
            // The entry shares the backend's field dictionary rather than copying it.
            entry.fields = user.Value;
            entry.name = fbName;
          }
        }

        // If no facebook entry, try gamecenter
        if (entry == null && user.Value.ContainsKey("gc")) {
          // A Game Center name is used only when no Facebook friend matched.
          string gcID = user.Value["gc"];

          // See if there is a gamecenter friend with this id
          if (gameCenterFriendList.ContainsKey(gcID)) {
            string gcName = gameCenterFriendList[gcID];
            entry = new Entry();
            entry.fields = user.Value;
            entry.name = gcName;
          }
        }

        // Users who are friends on neither service are left out.
        if (entry != null) {
          leaderboard[userID] = entry;
        }
      }
    }

    // Load it into the map
    leaderboardMap[mode] = leaderboard;
    lastSuccessfulRefresh[mode] = Time.realtimeSinceStartup;
    loadInProgress[mode] = false;
  }

  /// Get the name of the local player
  /// @return Name of local player
  public string GetLocalPlayerName() {
    string playerName = null;

    // Priority is Facebook name, then Game Center, then a localized anonymous name; a null
    // Facebook name falls through.
    if (facebook.LoggedIn()) {
      playerName = facebook.Name;
    }

    // If there was no facebook name (or not logged into facebook),
    // try the GameCenter name
    GameCenterInterface gameCenter = GameCenterInterface.GetInstance();
    if (gameCenter.LoggedIn && playerName == null) {
      playerName = gameCenter.Name;
    }

    // Last resort; be anonymous
    if (playerName == null) {
      playerName = Localization.instance.Get("AnonymousLocalUserName");
    }

    return playerName;
  }

  /// Helper function to handle adding in the local user on loss.
  public void InsertLocalScore(string mode, long score) {
    string userID = backend.UserID;

    // Without a backend user ID there is no key to store under, so nothing is inserted.
    if (userID != string.Empty) {
      Entry localPlayer = new Entry();
      localPlayer.isLocalPlayer = true;
      localPlayer.fields = new Dictionary<string, string>();

      // Only care about score and unlocked
      localPlayer.fields[mode] = score.ToString();
      localPlayer.fields[Statistics.TransactionalNamesToString(
          TransactionalNames.ElitePackUnlocked)] =
          Statistics.GetInstance().GetTransactional(
              TransactionalNames.ElitePackUnlocked).ToString();

      // Set the fb and gc ids
      if (facebook.LoggedIn()) {
        localPlayer.fields["fb"] = facebook.ID;
      }

      GameCenterInterface gameCenter = GameCenterInterface.GetInstance();
      if (gameCenter.LoggedIn) {
        localPlayer.fields["gc"] = gameCenter.ID;
      }

      localPlayer.name = GetLocalPlayerName();

      if (!leaderboardMap.ContainsKey(mode)) {
        leaderboardMap[mode] = new Dictionary<string, Entry>();
      }

      // Same key space as the backend's user IDs, so this replaces the player's own server row
      // until the next load.
      leaderboardMap[mode][userID] = localPlayer;
    }
  }

  /// Check if a mode is currently being loaded
  /// @return true iff mode is currently being loaded
  public bool LeaderboardLoading(string mode) {
    // A mode never requested reports false.
    return (loadInProgress.ContainsKey(mode)) ? loadInProgress[mode] : false;
  }

  /// Get the leaderboard for a certain mode
  /// @return Dictionary mapping from user id to entry (empty if not yet loaded)
  public Dictionary<string, Entry> GetLeaderboard(string mode) {
    Dictionary<string, Entry> leaderboard = null;

    if (leaderboardMap.ContainsKey(mode)) {
      // There is already an existing leaderboard
      leaderboard = leaderboardMap[mode];
    } else {
      // New data needs to be loaded
      leaderboard = new Dictionary<string, Entry>();
      // Hands out the live dictionary; storing the empty one does not block loading, which checks
      // lastSuccessfulRefresh instead.
      leaderboardMap[mode] = leaderboard;
    }

    return leaderboard;
  }
}
