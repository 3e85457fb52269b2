using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Singleton that holds stat values keyed by enum name, the purchase transaction log and the server
/// config. A change is saved to disk after saveDelay seconds and pushed to the backend after
/// networkWriteDelay seconds. Values written while a backend save is outstanding go to pendingStats
/// and are reapplied over the state the server returns.
/// </summary>
public class Statistics : MonoBehaviour
{
	/// <summary>
	/// An empty stat marks an anonymous currency change, which CollapseTransactions merges. Public
	/// fields and the parameterless constructor let JsonFx round-trip this type.
	/// </summary>
	public class Transaction {
		public string	stat;
		public long	value;
		public long	change;
		public string	currency;
		public long	amount;
		
		public Transaction() { /* required for deserialization */ }
		
		public Transaction(string stat, long change, long value,
						   string currency, long amount)
		{
			this.stat = stat;
			this.change = change;
			this.currency = currency;
			this.amount = amount;
			
			this.value = value;
		}
	}

	public delegate void ConfigChangedCallback(Dictionary<string, object> newConfig);
	public delegate void StatsChangedCallback();
	public delegate void StatsUpdatedCallback();

    #region Fields

	private static string statsFileName = "stats";
	private static string transFileName = "history";
	private static string configFileName = "config";
	
	/// <summary>
	/// This is in seconds. The "saveWriteFrequency" config key overrides it, and being static the
	/// override applies to every instance.
	/// </summary>
	private static float networkWriteDelay = 30;
	private static float saveDelay = 1;

    private static Statistics instance;

    private Dictionary<string, System.Object> stats = new Dictionary<string, System.Object>();
    private Dictionary<string, System.Object> currentConfig;
    private List<Transaction> transactions = new List<Transaction>();
    private Dictionary<string, long> pendingStats = new Dictionary<string, long>();
    private BackendInterface backend;

	private bool savePending;
    private bool networkWritePending;

	private float lastNetworkWrite;
    private float lastSaveTime;
    private bool forceStateSyncOnNetworkWrite;

    private List<StatsUpdatedCallback> updateCallbacks = new List<StatsUpdatedCallback>();
    private List<StatsChangedCallback> changedCallbacks = new List<StatsChangedCallback>();
    private List<ConfigChangedCallback> configChangedCallbacks = new List<ConfigChangedCallback>();
    
    private bool allowImmediateSave = true;
    public bool AllowImmediateSave
    {
        get { return allowImmediateSave; }
        set { allowImmediateSave = value; }
    }

    #endregion fields
    
    #region Methods
    
    /// <returns>the single instance of the Statistics class.</returns>
    public static Statistics GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Convert a StatNames enum to its string key.
    /// The enum allows for easier refactoring, and prevents needing a
    /// backend deployment to add new keys.
    /// </summary>
    public static string StatNamesToString(StatNames name)
    {
        // Indexing GetNames by the value only matches while the enum's members run 0, 1, 2... in
        // declaration order.
        return System.Enum.GetNames(typeof(StatNames))[(int)name];
    }
    
    /// <summary>
    /// Convert a TransactionalNames enum to its string key.
    /// The enum allows for easier refactoring, and prevents needing a
    /// backend deployment to add new keys.
    /// </summary>
    public static string TransactionalNamesToString(TransactionalNames name)
    {
        return System.Enum.GetNames(typeof(TransactionalNames))[(int)name];
    }
    
    /// <summary>
    /// Returns the integer value stored in the statistics for the given key.
    /// Returns 0 if the key doesn't exist or the value isn't an integer.
    /// </summary>
    public long GetLong(StatNames name)
    {
        return GetLongByString(StatNamesToString(name));
    }
    
    public long GetLongByString(string name, bool ignoreCache = false)
    {
        System.Object val;
		long cachedVal = 0;

        // A pending value wins over the stored one. ignoreCache reads only the stored stats, which
        // ApplyPendingStats needs for its comparison.
        if (!ignoreCache && pendingStats.TryGetValue(name, out cachedVal))
        {
        }
        else if (stats.TryGetValue(name, out val) && val is long)
        {
            cachedVal = (long)val;
        }
		else {
		}

		return cachedVal;
    }

	// Stores the given value in the statistic specified by name
	public void Record(StatNames name, long value)
	{
        string stat = StatNamesToString(name);
		stats[stat] = value;
        CacheStat(stat, value);
		StatsChanged();
	}

	public void RecordAdditive(StatNames name, long value)
	{
        string stat = StatNamesToString(name);
        // This reads through GetLong, so it adds to the pending value when one exists.
        long newVal = GetLong(name) + value;
        stats[stat] = newVal;
        CacheStat(stat, newVal);
		StatsChanged();
	}

    /// <summary>
    /// Records the value if it is higher than is already recorded.
    /// </summary>
    /// <returns>true if the value was higher and it was recorded.</returns>
    public bool RecordHighest(StatNames name, long value)
    {
		bool wasHighest = false;

        string stat = StatNamesToString(name);
		long currentRecord = GetLong(name);

		// The comparison is strict: an equal value neither records nor notifies.
		if (currentRecord < value) {
            stats[stat] = value;
            CacheStat(stat, value);
			StatsChanged();
			wasHighest = true;
		}
		
		return wasHighest;
    }

    public void RecordByString(string name, long value)
    {
        stats[name] = value;
        CacheStat(name, value);
        StatsChanged();
    }

	public long GetTransactional(TransactionalNames name)
	{
		long value = 0;
		
		string key = TransactionalNamesToString(name);
		System.Object val;
		if (stats.TryGetValue(key, out val))
		{
			// Fractional values round down: 2.9 becomes 2, and -0.5 becomes -1.
			if (val is long) { value = (long)val; }
			else if (val is float) { float v = (float)val; value = (long)Mathf.Floor(v); }
			else if (val is double) { double v = (double)val; value = (long)Mathf.Floor((float)v); }
			else { value = (int)val; }
		}
		
		return value;
	}

	public void AddAnonymousPurchaseTransaction(TransactionalNames currency, int amount)
	{
		long oldValue = 0;
		string key = TransactionalNamesToString(currency);

		System.Object val;
		if (stats.TryGetValue(key, out val))
		{
            if (val is long) { oldValue = (long)val; }
			else { oldValue = (int)val; }
			// An existing balance is adjusted by amount and may go negative.
			oldValue += amount;
			stats[key] = oldValue;
		}
		else if (amount >= 0)
		{
			stats[key] = amount;
		}
		
		// The empty stat makes this anonymous, so consecutive entries of the same currency are
		// summed when serialized.
		Transaction newTrans = new Transaction(string.Empty, 0, 0, key, amount);
		transactions.Add(newTrans);
		StatsChanged();
	}

	public void AddPurchaseTransaction(TransactionalNames stat, long newValue,
									   TransactionalNames currency, long amount)
	{
		// Record new value for stat
		string s = TransactionalNamesToString(stat);
		long oldStatValue = GetTransactional(stat);
		stats[s] = newValue;
		// Worked example: an old value of 3 and a new value of 5 give a change of 2.
		long change = newValue - oldStatValue;
		
		// We only record amounts for currency deltas: assume amount == 0 is an
		// accounting operation and differences in currency must be found in
		// some other way.
		long oldValue = 0;
		string k = TransactionalNamesToString(currency);
		
		System.Object val;
		if (stats.TryGetValue(k, out val))
		{
			if (val is long) { oldValue = (long)val; }
			else { oldValue = (int)val; }
			oldValue += amount;
			stats[k] = oldValue;
		}
		else if (amount >= 0)
		{
			stats[k] = amount;
		}
		
		Transaction newTrans = new Transaction(s, change, newValue, k, amount);
		transactions.Add(newTrans);
		StatsChanged();
	}

	// Record that the stats have changed, save stats, and notify anyone who needs to know
	private void StatsChanged(bool immediateNetworkWrite = false)
	{
		SaveLater(immediateNetworkWrite);
		NotifyChanged();
	}

    private void CacheStat(string name, long value)
    {
        // Caching only happens while the backend awaits a save result. With no backend found,
        // nothing is cached.
        if (backend && backend.WaitingForSaveResult)
        {
            Logger.Log("Cached stat: " + name + ", " + value);
            pendingStats[name] = value;
        }
    }

	private void Awake()
	{
        Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
        instance = this;

		string configStr;
		// Config loads before stats, so a saved saveWriteFrequency applies from launch.
		if (LocalStorage.Load(configFileName, out configStr)) {
			JsonReader jsonRead = new JsonReader(configStr);
			currentConfig = jsonRead.Deserialize<Dictionary<string, object>>();
			UpdateConfig(currentConfig);
            Logger.Log("Config loaded: " + configStr);
		}
		else {
			currentConfig = new Dictionary<string, object>();
            Logger.Log("Config loaded: (new config)");
		}
		
		// initialize if we have never loaded yet
		if (stats.Count == 0)
			Load();
	}

	private void Start() {
		// hookup network monitor
        GameObject networkMonitor = GameObject.Find("Network Monitor");
        // The backend is found by object name. If "Network Monitor" is absent, backend stays null.
        if (networkMonitor)
        {
            backend = networkMonitor.GetComponent<BackendInterface>();
        }
	}
	
	private void OnApplicationPause(bool pause) {
		if (pause) {
			Save(); // this is just a safety save in case we get killed while in the background
		}
		else {
			SaveToBackend(); // refresh state when returning to game from background
		}
	}

	private void Update()
	{
        // A network write waits for the previous save result and for networkWriteDelay seconds
        // since the last write. A local save waits saveDelay seconds and is held while
        // AllowImmediateSave is false. With no backend found, nothing awaits a save result.
        if (!(backend && backend.WaitingForSaveResult) && networkWritePending && Time.realtimeSinceStartup - lastNetworkWrite > networkWriteDelay)
        {
			SaveToBackend();
		}
		
        if (savePending && allowImmediateSave && Time.realtimeSinceStartup - lastSaveTime > saveDelay)
        {
        	Save();
        }
	}

	// Save locally immediately, and schedule a save to the web as soon as possible
    private void SaveLater(bool immediateNetworkWrite)
    {
		// save state to disk very soon so we don't lose data if Unity gets killed
    	savePending = true;
    	networkWritePending = true;

		// if the stats require immediate saving, schedule a network write for the next update
		if (immediateNetworkWrite) {
			// This forces the next eligible Update to write. At 5s, for example, 5 - (-30) = 35 >
			// 30, though the write still waits on WaitingForSaveResult.
			lastNetworkWrite = -networkWriteDelay;
		}
	}
    
	// Save to local disk
    private void Save()
    {
		savePending = false;
        lastSaveTime = Time.realtimeSinceStartup;

        string serialized = SerializeState();
        LocalStorage.Save(statsFileName, serialized);

        // SerializeTransactions collapses the in-memory list as a side effect, so every local save
        // also merges it.
        string serializedTrans = SerializeTransactions();
        LocalStorage.Save(transFileName, serializedTrans);
    }

	// Save stats and transactions to the backend
    private void SaveToBackend()
    {
        networkWritePending = false;
        lastNetworkWrite = Time.realtimeSinceStartup;

        if (backend)
        {
            backend.SaveGameState(forceStateSyncOnNetworkWrite, false);
            // The force flag is cleared only when a backend exists, so a forced sync carries over
            // until one is found.
            forceStateSyncOnNetworkWrite = false;
        }
    }

	// Load from local disk
    private void Load()
    {
		// load stats first, then apply transactions
        string state;
        if (LocalStorage.Load(statsFileName, out state))
        {
            DeserializeState(state);
        }
        if (LocalStorage.Load(transFileName, out state))
        {
            DeserializeTransactions(state);
        }

        NotifyChanged();
    }

    public void RegisterUpdateCallback(StatsUpdatedCallback callback)
    {
        updateCallbacks.Add(callback);
    }

    public void RegisterChangedCallback(StatsChangedCallback callback)
    {
        changedCallbacks.Add(callback);
    }

    public void UnregisterUpdateCallback(StatsUpdatedCallback callback)
    {
        updateCallbacks.Remove(callback);
    }

    public void UnregisterChangedCallback(StatsChangedCallback callback)
    {
        changedCallbacks.Remove(callback);
    }
    
    public void RegisterConfigChangedCallback(ConfigChangedCallback callback)
    {
        configChangedCallbacks.Add(callback);
    }
    
    public void UnregisterConfigChangedCallback(ConfigChangedCallback callback)
    {
        configChangedCallbacks.Remove(callback);
    }

    // inform anyone who wants it that the stats state has changed
    private void NotifyChanged()
    {
        for (int i = 0; i < changedCallbacks.Count; i++)
            changedCallbacks[i]();
    }

    private bool ApplyPendingStats()
    {
        bool updated = false;
        
        // Each pending value is compared against the stored value without the cache. Only
        // differing keys count as updates, and the cache is emptied either way.
        foreach (KeyValuePair<string, long> stat in pendingStats)
        {
            long oldVal = GetLongByString(stat.Key, true);
            if (oldVal != stat.Value)
            {
                stats[stat.Key] = stat.Value;
                Logger.Log("Applied cached stat: " + stat.Key + ", " + stat.Value);
                updated = true;
            }
        }
        pendingStats.Clear();
        
        return updated;
    }

    public void NetworkSaveCompletedWithoutUpdates()
    {
        ApplyPendingStats();
    }
    
    /// <summary>
    /// Takes a new game state, and sets our stats to the new game state.
    /// </summary>
    public void UpdateState(Dictionary<string, object> newState)
    {
        // Server state replaces stats wholesale. Pending local writes are then laid back on top so
        // changes made during the save are kept.
        stats = Sanitize(newState);
        
        bool updated = ApplyPendingStats();

		// save state to local disk (not backend)
        Save();

		// tell anyone who cares the stats have changed
		for (int i = 0; i < updateCallbacks.Count; i++)
			updateCallbacks[i]();

        // if we had updates that need to be sent to the backend
        if (updated)
        {
            // Reapplied values differ from the server's copy, so a forced sync is sent on the next
            // eligible Update.
            forceStateSyncOnNetworkWrite = true;
            SaveLater(true);
        }
    }

    /// <summary>
    /// Returns a JSON formatted string of stats data.
    /// </summary>
    public string SerializeState()
    {
		// An empty dictionary is treated as not yet loaded, so disk is read before an empty state
		// could be written.
		if (stats.Count == 0)
		{
			Load();
		}
		
        return JsonWriter.Serialize(stats);
    }

    /// <summary>
    /// Parses a JSON formatted string and sets our statistics to it.
    /// </summary>
    public void DeserializeState(string input)
    {
        // A parse error is logged and swallowed so a corrupt file doesn't stop startup. Stats
        // keeps its previous contents when deserialization throws.
        try
        {
            // get all stats and sanitize them back to ints, doubles can creep in after serialization
            JsonReader jsonRead = new JsonReader(input);
            stats = jsonRead.Deserialize<Dictionary<string, object>>();
            stats = Sanitize(stats);
        }
        catch (System.Exception ex)
        {
            Logger.Log(ex);
            Logger.Log("Failed to read stats.");
        }
    }

    /// <summary>
    /// Every value becomes a long. Strings are parsed, and doubles truncate toward zero: 2.9 gives
    /// 2, -2.9 gives -2. Any other type, float included, becomes 0.
    /// </summary>
    private Dictionary<string, object> Sanitize(Dictionary<string, object> data)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        foreach (var item in data)
        {
            long val = 0; // start all values at zero, in case we get something
                          // we don't understand move on with a zero value
            System.Object rawValue = item.Value;

            if (rawValue is long) { val = (long)rawValue; }
            else if (rawValue is string) { val = long.Parse((string)rawValue); }
            else if (rawValue is double) { val = (long)((double)rawValue); }
            else if (rawValue is int) { val = (int)rawValue; }
            else
            {
                Logger.Log("Unknown type in stats! " + item.Key + ", type is " + rawValue.GetType() + ", value is " + item.Value);
            }
            result[item.Key] = val;
        }
        return result;
    }
    
    // makes transaction log more manageable on the server
    private void CollapseTransactions()
    {
        // Consecutive anonymous entries of one currency merge into one, and a stat entry or a
        // different currency ends the run. Worked example: [+5 gold, +3 gold, stat X, +2 gold]
        // becomes [+8 gold, X, +2 gold].
        List<Transaction> collapsed = new List<Transaction>();

        int size = transactions.Count;
        long amountAccum = 0;
        string currency = string.Empty;
        for (int i = 0; i < size; ++i)
        {
            if (transactions[i].stat == string.Empty &&
                (currency == string.Empty || transactions[i].currency.Equals(currency)))
            {
                currency = transactions[i].currency;
                long amount = transactions[i].amount;
                amountAccum += amount;
            }
            else
            {
                // A run that sums to zero, such as +5 then -5, is dropped entirely.
                if (amountAccum != 0)
                {
                    collapsed.Add(new Transaction(string.Empty, 0, 0, currency, amountAccum));
                    amountAccum = 0;
                    currency = string.Empty;
                }
                
                if (transactions[i].stat == string.Empty)
                {
                    amountAccum = transactions[i].amount;
                    currency = transactions[i].currency;
                }
                else
                {
                    collapsed.Add(transactions[i]);
                }
            }
        }
        
        if (amountAccum != 0)
        {
            collapsed.Add(new Transaction(string.Empty, 0, 0, currency, amountAccum));
        }
        
        // Logging for troubleshooting.
        for (int i = 0; i < size; ++i)
        Logger.Log("'" + transactions[i].stat + "' = " + transactions[i].value +
              " (change: " + transactions[i].change +
              ") for " + transactions[i].currency +
              " change: " + transactions[i].amount);
        for (int i = 0; i < collapsed.Count; ++i)
        Logger.Log("'" + collapsed[i].stat + "' = " + collapsed[i].value +
              " (change: " + collapsed[i].change +
              ") for " + collapsed[i].currency +
              " change: " + collapsed[i].amount);

        transactions.Clear();
        transactions = collapsed;
    }

    public void ClearTransactions()
    {
        transactions.Clear();
    }

	public string SerializeTransactions()
	{
        CollapseTransactions();
		return JsonWriter.Serialize(transactions);
	}
	
	public void DeserializeTransactions(string input)
	{
		Logger.Log("Reading cached transactions...");
		Logger.Log(input);
		try {
			JsonReader jsonRead = new JsonReader(input);
			Transaction[] rawTrans = jsonRead.Deserialize<Transaction[]>();
			// The loaded list replaces the current one. On failure the current list is kept.
			transactions = new List<Transaction>(rawTrans);
		}
		catch (System.Exception ex) {
			Logger.Log(ex);
			Logger.Log("Failed to read transactions.");
			Logger.Log(input);
		}
	}
	
	public void SaveConfig(string newConfig)
	{
		// Parsing comes before the disk write, so if the new config throws here the saved file is
		// left as it was.
		JsonReader jsonRead = new JsonReader(newConfig);
		currentConfig = jsonRead.Deserialize<Dictionary<string, object>>();
		
		// save out to disk
		LocalStorage.Save(configFileName, newConfig);
		
		// attempt to parse it now
		UpdateConfig(currentConfig);
	}

	public void UpdateConfig(Dictionary<string, object> newState)
	{
		if (newState.ContainsKey("saveWriteFrequency"))
		{
			// Going through ToString accepts the value whether the JSON holds it as a number or a
			// string.
			string number = newState["saveWriteFrequency"].ToString();
			networkWriteDelay = float.Parse(number);
		}
		
		// inform anyone who wants it that the config has changed
        for (int i = 0; i < configChangedCallbacks.Count; i++)
        {
           configChangedCallbacks[i](newState);
        }
	}

	public Dictionary<string, object> GetConfig() {
		return currentConfig;
	}

	public void Print()
	{
	}

    public void ClearState()
    {
        // Only debug builds wipe state. Config and pending stats are left untouched either way.
        if (Debug.isDebugBuild)
        {
		    stats.Clear();
		    transactions.Clear();

		    LocalStorage.Delete(statsFileName);
		    LocalStorage.Delete(transFileName);
    				
		    for (int i = 0; i < updateCallbacks.Count; i++)
			    updateCallbacks[i]();
    	}
    }
    #endregion Methods
}
