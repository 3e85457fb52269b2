// Stand-in for the game's server and its client (the "Network Monitor" object): the player's
// state, the transaction log and the other players' scores are kept in files on this machine
// (Application.persistentDataPath), and each request is answered within the call; the first sync
// lands a frame after the start, as a network answer would.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;

public class BackendInterface : MonoBehaviour
{
	private static readonly string stateFile = "server-state.json";
	private static readonly string transactionsFile = "server-transactions.log";
	// Other players by backend ID: "fb" (Facebook ID) and stat keys with their values.
	private static readonly string playersFile = "server-players.json";
	// The server's config for the game (JSON), handed over by the first sync; none when absent.
	private static readonly string configFile = "server-config.json";

	private string userID;
	private bool synced;

	/// <summary>
	/// Saves are answered within the call, so there is never a result to wait for.
	/// </summary>
	public bool WaitingForSaveResult
	{
		get { return false; }
	}

	public string UserID
	{
		get { return userID; }
	}

	private void Awake()
	{
		userID = ExternalInterface.Instance.LoadUserID();
		if (string.IsNullOrEmpty(userID))
		{
			userID = System.Guid.NewGuid().ToString("N");
			ExternalInterface.Instance.SaveUserID(userID);
		}
	}

	private IEnumerator Start()
	{
		// The first sync brings back what the server keeps and this device lacks, and the config
		// when the device's copy differs. Its answer comes over the network, so a frame after the
		// scene starts, not within it.
		yield return null;
		SaveGameState(true, false);
		string config = File.Exists(ServerPath(configFile)) ? File.ReadAllText(ServerPath(configFile)) : null;
		string saved;
		if (config != null && !(LocalStorage.Load("config", out saved) && saved == config))
		{
			Statistics.GetInstance().SaveConfig(config);
		}
		synced = true;
	}

	public IEnumerator WaitForFirstStateSync()
	{
		while (!synced)
		{
			yield return null;
		}
	}

	private static string ServerPath(string file)
	{
		return Path.Combine(Application.persistentDataPath, file);
	}

	private static Dictionary<string, object> Read(string file)
	{
		string path = ServerPath(file);
		return File.Exists(path) ? new JsonReader(File.ReadAllText(path)).Deserialize<Dictionary<string, object>>() : new Dictionary<string, object>();
	}

	/// <summary>
	/// The server keeps the stats (this device's values win, keys only the server has stay) and
	/// the transactions, which are then cleared here as applied. The merged state comes back when
	/// the sync is forced or the server had more; otherwise the save completes without updates.
	/// </summary>
	public void SaveGameState(bool force, bool immediate)
	{
		Statistics stats = Statistics.GetInstance();
		Dictionary<string, object> state = Read(stateFile);
		Dictionary<string, object> local = new JsonReader(stats.SerializeState()).Deserialize<Dictionary<string, object>>();
		bool updated = force;
		foreach (string key in state.Keys)
		{
			updated |= !local.ContainsKey(key);
		}
		foreach (KeyValuePair<string, object> pair in local)
		{
			state[pair.Key] = pair.Value;
		}

		string transactions = stats.SerializeTransactions();
		if (transactions != "[]")
		{
			File.AppendAllText(ServerPath(transactionsFile), transactions + "\n");
		}
		File.WriteAllText(ServerPath(stateFile), JsonWriter.Serialize(state));
		stats.ClearTransactions();

		if (updated)
		{
			stats.UpdateState(state);
		}
		else
		{
			stats.NetworkSaveCompletedWithoutUpdates();
		}
	}

	/// <summary>
	/// Answers every player kept (this player's saved state too) with the requested fields and
	/// their "fb" IDs; LeaderboardManager keeps the friends among them.
	/// </summary>
	public void GetLeaderboard(string mode, string fields, string friendsJson)
	{
		Dictionary<string, object> players = Read(playersFile);
		Dictionary<string, object> local = Read(stateFile);
		FacebookInterface facebook = FacebookInterface.GetInstance();
		if (facebook.LoggedIn())
		{
			local["fb"] = facebook.ID;
		}
		players[userID] = local;

		string[] wanted = ("fb," + fields).Split(',');
		Dictionary<string, Dictionary<string, string>> users = new Dictionary<string, Dictionary<string, string>>();
		foreach (KeyValuePair<string, object> player in players)
		{
			Dictionary<string, string> user = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> field in (Dictionary<string, object>)player.Value)
			{
				if (System.Array.IndexOf(wanted, field.Key) >= 0)
				{
					user[field.Key] = field.Value.ToString();
				}
			}
			users[player.Key] = user;
		}
		LeaderboardManager.GetInstance().LeaderboardLoaded(mode, users);
	}

	/// <summary>
	/// Development reset: the server forgets the player's state and transactions, and so does the
	/// device.
	/// </summary>
	public void ClearGameState()
	{
		File.Delete(ServerPath(stateFile));
		File.Delete(ServerPath(transactionsFile));
		Statistics.GetInstance().ClearState();
	}
}
