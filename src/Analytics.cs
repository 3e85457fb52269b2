/*
 * Wraps analytics reporting in static helpers that turn an Event or StatNames value into its name.
 * They forward that name, with an optional "value=" parameter, to ExternalInterface.Instance, so
 * the platform subclass decides where events go.
 */
using System;

public class Analytics : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Members take the default values 0, 1, 2 and so on, which EventNamesToString relies on, so
	/// explicit values that leave gaps or duplicates would misalign that lookup. Each member's name
	/// is the text sent as the event name.
	/// </summary>
	public enum Event {
		ShowMainMenu,
		ShowGameSetup,
		ShowPause,
		ShowGameOver,
		ShowOptions,
		ShowCredits,
		ShowCoinStore,
		FacebookLoggedIn,
		FacebookLoggedOut,
		EarnedCoins,
		SpentCoins,
		BoughtCoins,
		EnvironmentIsland,
		EnvironmentDesert,
		EnvironmentArcitc,
		EnvironmentSwamp,
		EnvironmentForest,
		ShowGame,
		ShowNormalMode,
		ShowTimedMode,
		ShowSurvivalMode,
		ShowInventoryStore,
		ShowUpgradeStore,
		ShowPerksStore,
        ShowStoreOverall,
		ShowMalwearStore,
		ShowAchievements,
		ShowStats,
		EnvironmentMoon,
		ShowNews,
        EnvironmentCandy,
        EnvironmentWuk,
		GameRank,
		ShowExpertMode,
		ClocksPerGame,
		SkullsPerGame,
		TotalBlobs,
		LevelReachedNormal,
		LevelReachedTimed,
		LevelReachedSkull,
		LevelReachedExpert,
		MissionCompleted,
		RankUp,
		ShapeBonusesPerGame,
		BombsUsed,
		FruitSmashersUsed,
		NukesUsed,
		SkullSmashersUsed,
		ClockMagnetsUsed,
		BarriersUsed,
		ScoreNormal,
		ScoreExpert,
		ScoreSkull,
		ScoreTimed,
		StarsPerGame,
		FruitLeftInQuickplay,
		ScoreQuickplay,
		ScoreFungus,
		ShowMore,
        ScoreCupcake,
		ShowModeSelect,
		ShowSpecialOffers,
		ShowLeaderboard,
		ShowLeaderboardStats,
		ShowLeaderboardInvite,
		LevelReachedFungus,
		LevelReachedCupcake,
		ShowLoadout1,
		ShowLoadout2,
		FreezeDropsUsed
	}

	public static string EventNamesToString(Event name) {
		// GetNames lists names in value order, so indexing by the numeric value gives the member's
		// own name: ShowPause is 2 and index 2 is "ShowPause". A value outside the enum throws
		// IndexOutOfRangeException.
		return Enum.GetNames(typeof(Event))[(int) name];
	}

	// Send Analytic

	public static void LogEvent(Event name) {
		ExternalInterface.Instance.TrackEvent (EventNamesToString(name));
	}

	public static void LogEventWithValue(Event name, long val) {
		// The parameter goes as one string of the form "value=<number>", so a value of 42 is sent
		// as "value=42".
		ExternalInterface.Instance.TrackEventWithParameters (EventNamesToString (name), "value=" + val);
	}

	public static void LogEventWithValue(Event name, float val) {
		ExternalInterface.Instance.TrackEventWithParameters (EventNamesToString (name), "value=" + val);
	}

	/// <summary>
	/// These overloads take a free-form event name that bypasses the Event enum.
	/// </summary>
	public static void LogEventWithValue(string name, long val) {
		ExternalInterface.Instance.TrackEventWithParameters (name, "value=" + val);
	}

	public static void LogEventWithValue(string name, float val) {
		ExternalInterface.Instance.TrackEventWithParameters (name, "value=" + val);
	}

	public static void StartTimedEvent(Event name) {
		ExternalInterface.Instance.TrackTimedEvent (EventNamesToString (name));
	}

	public static void StopTimedEvent(Event name) {
		ExternalInterface.Instance.TimedEventComplete (EventNamesToString (name));
	}

	public static void LogUserID(string userId) {
		ExternalInterface.Instance.TrackUserID (userId);
	}

	public static void LogUserGender(bool male) {
		ExternalInterface.Instance.TrackUserGender (male);
	}

	// StatNames

	public static void LogStatWithValue(StatNames name, long val) {
		// Stat events are named through Statistics.StatNamesToString instead of the Event enum.
		ExternalInterface.Instance.TrackEventWithParameters (Statistics.StatNamesToString (name), "value=" + val);
	}

	public static void LogStatWithValue(StatNames name, float val) {
		ExternalInterface.Instance.TrackEventWithParameters (Statistics.StatNamesToString (name), "value=" + val);
	}
}
