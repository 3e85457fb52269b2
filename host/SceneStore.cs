/*
 * Builds the store and progression side of the scene in two halves: first it fills the managers'
 * data (store rows, unlocks, missions, rank and reward payouts), then it hangs components and
 * labels onto screens the menu part has already made. The static powerups, perks and wearSold
 * tables feed both halves, so a power-up's store rows, its unlock and its store entry all come
 * from the same row. BuildStore fixes the order: the sale banner and the requirements popup exist
 * before the screens that hand them out. The menu part must run first, since buttons it names are
 * looked up here; the social part must run after, since it reads the StoreSelectionManager added
 * here.
 */
using System;
using UnityEngine;
using TN = TransactionalNames;
using B = BooleanStore.BooleanName;
using Kind = StoreManager.StoreItemTypes;
using Phase = MissionManager.MissionPhase;
using MType = MissionManager.MissionTypes;

/// <summary>
/// Store and progression: the store table, unlocks, missions, rank payouts and rewards; the store
/// screens (hub, coins, power-ups, perks, Mal's wear, special offers with the tokens), the missions
/// screen and its skip popup, the unlock and rank-up popups, the drop-downs, the unlock
/// requirements popup, the rewards scene with its curtains, the achievements list, the counts on
/// the main menu and, in a development build, the give-XP and add-transaction buttons.
/// </summary>
public partial class Scene
{
	/// <summary>
	/// The popup shown when something unlocks. BuildPopups makes it and also hands it to
	/// Unlocks.unlockNotification, so both names refer to one object.
	/// </summary>
	public GameObject UnlockPopup;

	/// <summary>
	/// saleBanner is the prefab that Entry and Details give to sale-capable entries.
	/// requirementsPopup is made in BuildPopups and copied by each power-up's lock button in
	/// BuildStoreScreens.
	/// </summary>
	private GameObject saleBanner, requirementsPopup;

	// Power-ups: name, upgrade, inventory, bought early, unlock flag, store entry.
	private static readonly object[][] powerups =
	{
		new object[] { "Bomb", TN.BombUpgrade, TN.BombCount, TN.BombBoughtEarly, B.CoconutBombUnlocked, StoreInventoryItems.Bomb },
		new object[] { "Clock Magnet", TN.ClockMagnetUpgrade, TN.ClockMagnetCount, TN.ClockMagnetBoughtEarly, B.ClockMagnetUnlocked, StoreInventoryItems.ClockMagnet },
		new object[] { "Forcefield", TN.ForcefieldUpgrade, TN.ForcefieldCount, TN.ForcefieldBoughtEarly, B.BarrierUnlocked, StoreInventoryItems.Forcefield },
		new object[] { "Fruit Smasher", TN.FruitSmasherUpgrade, TN.FruitSmasherCount, TN.FruitSmasherBoughtEarly, B.FruitSmasherUnlocked, StoreInventoryItems.FruitSmasher },
		new object[] { "Skull Smasher", TN.CountdownDestroyUpgrade, TN.CountdownDestroyCount, TN.CountdownDestroyBoughtEarly, B.SkullSmasherUnlocked, StoreInventoryItems.CountdownDestroy },
		new object[] { "Nuke", TN.NukeUpgrade, TN.NukeCount, TN.NukeBoughtEarly, B.TheNukeUnlocked, StoreInventoryItems.Nuke },
	};
	/// <summary>
	/// Each perk becomes a three-level StorePerk row and a PerkSelectItem. Its shown name drops
	/// "Perk" or "Upgrade" and is then spaced by Words, so ChainBoosterPerk reads "Chain Booster",
	/// while TNTUpgrade stays "TNT" because it has no lowercase-to-uppercase boundary.
	/// </summary>
	private static readonly TN[] perks = { TN.ChainBoosterPerk, TN.PromoteSkullsPerk, TN.QuickerClocksPerk, TN.FruitSpawnPerk, TN.TNTUpgrade };
	// Wear sold for coins and its price; the rest is won (unlocks, the Elite Pack, rewards).
	private static readonly string[] wearSold = { "Bunny", "LuckyHat", "Pirate", "Cat", "NoveltyGlasses", "Crown" };
	/// <summary>
	/// Parallel to wearSold: the index that Array.IndexOf finds in wearSold picks the price here,
	/// so Crown (index 5) costs 5000. Both arrays must keep the same length and order, or a lookup
	/// reads the wrong price or runs past the end.
	/// </summary>
	private static readonly int[] wearPrices = { 1500, 2000, 1875, 3000, 1000, 5000 };

	private void BuildStore()
	{
		BuildStoreTable();
		// Appends to whatever Unlocks.unlocks already holds, so it must follow the part that adds
		// the earlier unlocks; a second call would add every entry again.
		BuildUnlocks();
		BuildMissions();
		BuildPayouts();
		// Made before BuildStoreScreens because Entry and Details store this reference when each
		// entry is built; a later assignment would leave them holding null.
		saleBanner = Prefab("Sale Banner");
		Label(saleBanner, "Text", "SALE!");
		// Must precede BuildStoreScreens: it assigns requirementsPopup, which each power-up's
		// ShowUnlockRequirementsScreen copies at the moment it is built.
		BuildPopups();
		BuildStoreScreens();
		BuildMissionScreens();
		BuildRewards();
		// Last, because it finds MainMenu's "Store" and OptionsScreen's "Reset" children by name.
		// Transform.Find returns null when a child is absent, and the .gameObject that follows
		// would then throw.
		BuildMenuHooks();
	}

	// *** Data ***

	private static StoreManager.StoreItem Row(TN stat, Kind kind, params int[] costs)
	{
		// The number of costs passed is the number of levels or sizes the row offers: a perk row
		// gets three, a pack row three and a power-up upgrade row five.
		return new StoreManager.StoreItem { itemStat = stat, itemType = kind, itemCosts = costs };
	}

	/// <summary>Localization keys of a power-up or perk: its text, then one line per level.</summary>
	private static GameObject Descriptions(string name, int levels)
	{
		// Each call makes its own prefab, so every power-up and perk gets a separate descriptions
		// object.
		GameObject info = Prefab(name + " Info");
		PowerupLevelDescriptions text = info.AddComponent<PowerupLevelDescriptions>();
		// Spaces are removed so the key matches the entry key that BuildStoreScreens uses for the
		// same power-up: "Fruit Smasher" becomes "FruitSmasher".
		text.powerupName = name.Replace(" ", "");
		// Sized levels + 1. For "Clock Magnet" with 5 levels it holds six keys: "ClockMagnetInfo",
		// then "UpgradeStep1" to "UpgradeStep5". The step keys are the same strings for every
		// item.
		text.levelUpDescriptions = new string[levels + 1];
		text.levelUpDescriptions[0] = text.powerupName + "Info";
		for (int i = 1; i <= levels; i++)
			text.levelUpDescriptions[i] = "UpgradeStep" + i;
		return info;
	}

	private void BuildStoreTable()
	{
		Store.missionSkipCost = 500;
		// Rows are added in a fixed order: for each power-up its upgrade row and then its packs
		// row, then the perks, then every piece of wear, and the token row last.
		var rows = new System.Collections.Generic.List<StoreManager.StoreItem>();
		// A power-up's first cost unlocks it early; the others buy levels 2 to 5. Three pack sizes;
		// the bombs are on sale.
		foreach (object[] p in powerups)
		{
			// The upgrade stat comes from column 1 of the power-up's row and the descriptions name
			// from column 0. The five costs sit beside the five step keys Descriptions gives it.
			StoreManager.StoreItem upgrade = Row((TN)p[1], Kind.StorePowerup, 2500, 750, 1500, 3000, 6000);
			upgrade.powerup = Descriptions((string)p[0], 5);
			// Costs and itemAmounts line up by index: 3 for 300, 10 for 800 and 30 for 2000. The
			// larger packs therefore cost less each: 100, 80 and about 67 coins.
			StoreManager.StoreItem packs = Row((TN)p[2], Kind.StoreInventory, 300, 800, 2000);
			packs.itemAmounts = new[] { 3, 10, 30 };
			// Ties the packs row to the same power-up's upgrade stat (column 1) rather than to its
			// own count stat.
			packs.filterBasedOnIfInventory = (TN)p[1];
			// The pre-sale costs line up with 300, 800 and 2000. Only the row whose inventory stat
			// is BombCount gets them.
			if ((TN)p[2] == TN.BombCount)
				packs.originalCosts = new[] { 400, 1000, 2500 };
			rows.Add(upgrade);
			rows.Add(packs);
		}
		foreach (TN perk in perks)
		{
			StoreManager.StoreItem row = Row(perk, Kind.StorePerk, 1000, 2500, 5000);
			row.powerup = Descriptions(perk.ToString(), 3);
			// The same sale pattern for perks: only FruitSpawnPerk has pre-sale costs, 1250, 3000
			// and 6000 against 1000, 2500 and 5000.
			if (perk == TN.FruitSpawnPerk)
				row.originalCosts = new[] { 1250, 3000, 6000 };
			rows.Add(row);
		}
		// Every MalWearNames value gets a row, sold or not. Enum.Parse throws if
		// TransactionalNames has no matching "Malwear"-prefixed member, so each piece of wear
		// needs an entry in both enums.
		foreach (string wear in Enum.GetNames(typeof(MalWearManager.MalWearNames)))
		{
			int sold = Array.IndexOf(wearSold, wear);
			// Crown is found at index 5 and costs 5000. Professional is not in wearSold, so
			// IndexOf gives -1, its cost is 0 and the next line marks it to be filtered out.
			StoreManager.StoreItem row = Row((TN)Enum.Parse(typeof(TN), "Malwear" + wear), Kind.StoreMalwear, sold >= 0 ? wearPrices[sold] : 0);
			row.filterOutMalware = sold < 0;
			// Pirate's 2500 is its pre-sale price, shown against the 1875 it sells for.
			if (wear == "Pirate")
				row.originalCosts = new[] { 2500 };
			rows.Add(row);
		}
		// A token bought with coins when none are left (the token store).
		rows.Add(Row(TN.TokenCount, Kind.StoreSpecialOffers, 250));
		// Replaces the whole table at once.
		Store.storeItems = rows.ToArray();
	}

	/// <summary>
	/// Progress shows only for goals above one: the tutorial's goal of 1 shows none, while three
	/// games played shows a bar. worth defaults to 0, which the mode, area, wear and power-up
	/// unlocks keep.
	/// </summary>
	private static UnlockParameters Need(StatNames stat, int goal, string verb, int worth = 0)
	{
		return new UnlockParameters { stat = stat, statParameters = goal, unlockVerbString = verb, showProgress = goal > 1, achievementWorth = worth };
	}

	private static UnlockParameters NeedBought(TN stat)
	{
		// The bought-early path: a single purchase of the transactional stat meets it, and the
		// numbers are kept out of the requirement text.
		return new UnlockParameters { transactionalStat = stat, isTransactional = true, statParameters = 1, unlockVerbString = "UnlockBuyEarly", hideParametersFromString = true };
	}

	private static UnlockParameters NeedCustom(UnlockManager.CustomAchievements custom, int goal, string verb, int worth)
	{
		// Uses the same goal-above-one rule for showing progress, but the requirement is named by
		// a CustomAchievements value instead of a stat.
		return new UnlockParameters { customAchievements = custom, isCustomAchievement = true, statParameters = goal, unlockVerbString = verb, showProgress = goal > 1, achievementWorth = worth };
	}

	/// <summary>Tops the stat up to the amount, or adds it when cumulative; a titled one shows a popup.</summary>
	private static UnlockRewards Reward(TN stat, int amount, bool cumulative, string title = null)
	{
		// Only a titled reward joins the unlock notifications. With no title, C# concatenation
		// treats null as empty, so descriptionText is just "Info". The icon and texture are named
		// after the stat either way, for example "CoinCount".
		return new UnlockRewards { transactionalStat = stat, amount = amount, addCumulatively = cumulative, addToUnlockNotifications = title != null,
			titleText = title, descriptionText = title + "Info", icon = stat.ToString(), textureName = Texture(stat.ToString()) };
	}

	private static UnlockObject Unlock(B flag, UnlockTypeEnums type, string function, UnlockParameters need, UnlockParameters alternate = null, params UnlockRewards[] rewards)
	{
		// Every name the unlock shows comes from the flag: for DesertUnlocked the strings are
		// "DesertUnlocked" and "DesertUnlockedInfo". There is exactly one requirement. The
		// alternate list is empty rather than null when none is given, and calls that pass no
		// rewards get an empty array from params.
		return new UnlockObject { unlock = flag, statString = flag.ToString(), additionalDescriptionText = flag + "Info", icon = flag.ToString(),
			unlockType = type, functionName = function, textureForModeOrLevel = Texture(flag.ToString()), unlockParameters = new[] { need },
			alternateUnlockParameters = alternate != null ? new[] { alternate } : new UnlockParameters[0], unlockRewards = rewards };
	}

	private void BuildUnlocks()
	{
		// Shared requirement text keys for games-played goals and rank goals.
		const string games = "UnlockPlayGames", rank = "UnlockReachRank";
		// Added to those of the parts built before (the game part's Expert mode).
		var list = new System.Collections.Generic.List<UnlockObject>(Unlocks.unlocks)
		{
			Unlock(B.TimedModeUnlocked, UnlockTypeEnums.mode, "SetTimedMode", Need(StatNames.TotalGamesPlayed, 3, games)),
			Unlock(B.SurvivalModeUnlocked, UnlockTypeEnums.mode, "SetSurvivalMode", Need(StatNames.GameRank, 3, rank)),
			Unlock(B.DesertUnlocked, UnlockTypeEnums.level, "SetDesert", Need(StatNames.TotalGamesPlayed, 5, games)),
			Unlock(B.ArcticUnlocked, UnlockTypeEnums.level, "SetArctic", Need(StatNames.GameRank, 5, rank)),
			Unlock(B.SwampUnlocked, UnlockTypeEnums.level, "SetSwamp", Need(StatNames.GameRank, 8, rank)),
			Unlock(B.ForestUnlocked, UnlockTypeEnums.level, "SetForest", Need(StatNames.GameRank, 12, rank)),
			Unlock(B.CandylandUnlocked, UnlockTypeEnums.level, "SetCandy", Need(StatNames.MissionsCompleted, 5, "UnlockMissionSets")),
			Unlock(B.MoonAreaUnlocked, UnlockTypeEnums.level, "SetMoon", Need(StatNames.GameRank, 20, rank)),
			Unlock(B.WukAreaUnlocked, UnlockTypeEnums.level, "SetWukArea", Need(StatNames.GameRank, 30, rank)),
			Unlock(B.MalwearProfessional, UnlockTypeEnums.malwear, null, Need(StatNames.TotalGamesPlayed, 4, games), null, Wear(MalWearManager.MalWearNames.Professional)),
			Unlock(B.MalwearGraduate, UnlockTypeEnums.malwear, null, Need(StatNames.MissionsCompleted, 3, "UnlockMissionSets"), null, Wear(MalWearManager.MalWearNames.Graduate)),
			Unlock(B.MalwearMushroom, UnlockTypeEnums.malwear, null, Need(StatNames.FungusGamesPlayed, 5, "UnlockPlayFungus"), null, Wear(MalWearManager.MalWearNames.Mushroom)),
			Unlock(B.MalwearCop, UnlockTypeEnums.malwear, null, Need(StatNames.TotalGamesPlayed, 25, games), null, Wear(MalWearManager.MalWearNames.Cop)),
			// Achievements drop down; finishing the tutorial fills the tokens, the credits pay coins.
			Unlock(B.AchievementLearned, UnlockTypeEnums.none, null, Need(StatNames.TutorialGamesPlayed, 1, "UnlockTutorial", 5), null, Reward(TN.TokenCount, 5, false)),
			Unlock(B.AchievementWhoMadeThis, UnlockTypeEnums.none, null, Need(StatNames.CreditsWatched, 1, "UnlockCredits", 5), null, Reward(TN.CoinCount, 250, true, "RewardCoins")),
			Unlock(B.AchievementRankLow, UnlockTypeEnums.none, null, Need(StatNames.GameRank, 5, rank, 10)),
			Unlock(B.AchievementRankMedium, UnlockTypeEnums.none, null, Need(StatNames.GameRank, 15, rank, 20)),
			Unlock(B.AchievementRankHigh, UnlockTypeEnums.none, null, Need(StatNames.GameRank, 30, rank, 30)),
			Unlock(B.AchievementSkullSmasher, UnlockTypeEnums.none, null, Need(StatNames.NumberSkullsCollected, 100, "UnlockSkulls", 10)),
			Unlock(B.AchievementFashionable, UnlockTypeEnums.none, null, NeedCustom(UnlockManager.CustomAchievements.GetNumberMalwear, 5, "UnlockOwnWear", 10)),
			Unlock(B.AchievementMaxPower, UnlockTypeEnums.none, null, NeedCustom(UnlockManager.CustomAchievements.GetHighestUpgradeLevel, 5, "UnlockMaxLevel", 20)),
			Unlock(B.AchievementEnvironment, UnlockTypeEnums.none, null, NeedCustom(UnlockManager.CustomAchievements.GetNumberLevelsUnlocked, 8, "UnlockAreas", 25)),
			Unlock(B.AchievementWindupKnight, UnlockTypeEnums.none, null, Need(StatNames.AchievementWindupKnight, 1, "UnlockWindupKnight", 25)),
		};
		// A power-up unlocks by progress, or when bought early, at level 1 with a few to try.
		int[] powerupGoals = { 2, 2, 4, 10, 25, 10 };
		// Read by index together with powerupGoals and powerups: Bomb after 2 games, Clock Magnet
		// at rank 2, Forcefield at rank 4, Fruit Smasher after 10 games, Skull Smasher after 25
		// skulls and Nuke at rank 10. The loop runs to powerups.Length, so both arrays must be at
		// least that long.
		StatNames[] powerupStats = { StatNames.TotalGamesPlayed, StatNames.GameRank, StatNames.GameRank, StatNames.TotalGamesPlayed, StatNames.NumberSkullsCollected, StatNames.GameRank };
		for (int i = 0; i < powerups.Length; i++)
		{
			object[] p = powerups[i];
			// GameRank goals use the rank text and games-played goals the games text. Any other
			// stat falls through to "UnlockSkulls".
			string verb = powerupStats[i] == StatNames.GameRank ? rank : powerupStats[i] == StatNames.TotalGamesPlayed ? games : "UnlockSkulls";
			// The alternate requirement is buying early (column 3). Either path pays the same: the
			// upgrade stat is topped up to level 1 rather than added to, and 3 of the inventory
			// are added on top, announced as RewardPowerups.
			list.Add(Unlock((B)p[4], UnlockTypeEnums.powerup, null, Need(powerupStats[i], powerupGoals[i], verb), NeedBought((TN)p[3]),
				Reward((TN)p[1], 1, false), Reward((TN)p[2], 3, true, "RewardPowerups")));
		}
		// Replaces the manager's array with the combined list, with the earlier parts' entries
		// first.
		Unlocks.unlocks = list.ToArray();
	}

	private static UnlockRewards Wear(MalWearManager.MalWearNames wear)
	{
		// The stat is the wear's "Malwear"-prefixed one, for example MalwearCop for Cop. It is set
		// to 1 rather than added, and the reward has no title, so it makes no notification of its
		// own.
		UnlockRewards reward = Reward((TN)Enum.Parse(typeof(TN), "Malwear" + wear), 1, false);
		reward.malwear = wear;
		return reward;
	}

	private static MissionManager.MissionDefinition Mission(Phase phase, MType type, string format, int min, int max, params StatNames[] stats)
	{
		// min and max bound the goal; the Phase1 entries pass equal bounds, so their 1000 points
		// is fixed. Progress shows only when the lowest goal is above one. The prerequisite arrays
		// start empty rather than null, and callers replace them where needed.
		return new MissionManager.MissionDefinition { missionPhase = phase, missionType = type, localizeFormatString = format, minimumGoal = min, maximumGoal = max,
			stats = stats, showProgress = min > 1, prerequisites = new MissionManager.StatRequirement[0], prerequisitesTrans = new TN[0] };
	}

	private void BuildMissions()
	{
		// The Phase2 score mission is fixed at 2500 and must be reached within one game rather
		// than summed across games.
		MissionManager.MissionDefinition oneGame = Mission(Phase.Phase2, MType.ScoreObtained, "MissionScoreOneGame", 2500, 2500, StatNames.CumulativeScoreAny);
		oneGame.mustBeCompletedInASingleGame = true;
		// Counts TimedGamesPlayed and is also tied to the Timed game mode.
		MissionManager.MissionDefinition timed = Mission(Phase.Generic, MType.NumberGamesPlayed, "MissionPlayGamesInMode", 3, 5, StatNames.TimedGamesPlayed);
		timed.requiredGameMode = GameFlowController.GameModeType.Timed;
		// The nuke and smasher missions each list the matching upgrade stat as a transactional
		// prerequisite.
		MissionManager.MissionDefinition nukes = Mission(Phase.Generic, MType.PowerUpUsed, "MissionUse", 2, 3, StatNames.NukesUsed);
		nukes.prerequisitesTrans = new[] { TN.NukeUpgrade };
		MissionManager.MissionDefinition smashers = Mission(Phase.Generic, MType.PowerUpUsed, "MissionUse", 2, 3, StatNames.FruitSmashersUsed);
		smashers.prerequisitesTrans = new[] { TN.FruitSmasherUpgrade };
		// The hard score mission for the AboveRank5 phase asks for 10000 to 20000 points in a
		// single game.
		MissionManager.MissionDefinition hard = Mission(Phase.AboveRank5, MType.ScoreObtained, "MissionScoreOneGame", 10000, 20000, StatNames.CumulativeScoreAny);
		hard.mustBeCompletedInASingleGame = true;
		// Entries are grouped by phase: Phase1, Phase2, Generic, then AboveRank5. The prebuilt
		// definitions above slot into their own phase groups.
		Missions.missionList = new[]
		{
			// The first set: one game, some points, a few coin blobs.
			Mission(Phase.Phase1, MType.NumberGamesPlayed, "MissionPlayAGame", 1, 1, StatNames.TotalGamesPlayed),
			Mission(Phase.Phase1, MType.ScoreObtained, "MissionScore", 1000, 1000, StatNames.CumulativeScoreAny),
			Mission(Phase.Phase1, MType.CoinsCollected, "MissionCoinBlobs", 5, 5, StatNames.NumberCoinBlobsPopped),
			Mission(Phase.Phase2, MType.NumberGamesPlayed, "MissionPlayGames", 3, 3, StatNames.TotalGamesPlayed),
			oneGame,
			Mission(Phase.Phase2, MType.SpecialsCollected, "MissionCollect", 2, 2, StatNames.NumberShapeBonuses),
			Mission(Phase.Generic, MType.NumberGamesPlayed, "MissionPlayGames", 3, 6, StatNames.TotalGamesPlayed),
			timed,
			Mission(Phase.Generic, MType.ScoreObtained, "MissionScore", 3000, 8000, StatNames.CumulativeScoreAny),
			Mission(Phase.Generic, MType.CoinsCollected, "MissionCoinBlobs", 10, 20, StatNames.NumberCoinBlobsPopped),
			Mission(Phase.Generic, MType.SpecialsCollected, "MissionCollect", 3, 10, StatNames.NumberShapeBonuses, StatNames.NumberSkullsCollected),
			nukes, smashers, hard,
			Mission(Phase.AboveRank5, MType.CoinsCollected, "MissionCoinBlobs", 30, 50, StatNames.NumberCoinBlobsPopped),
			Mission(Phase.AboveRank5, MType.NumberGamesPlayed, "MissionPlayGames", 8, 10, StatNames.TotalGamesPlayed),
		};
		Missions.percentChanceOfHard = 0.25f;
		// Stats whose mission text uses its own key: NukesUsed reads as "MissionNukesUsed". The
		// array is sized from named, so the two stay in step.
		StatNames[] named = { StatNames.NumberShapeBonuses, StatNames.NumberSkullsCollected, StatNames.NukesUsed, StatNames.FruitSmashersUsed };
		Missions.statNameOverrides = new MissionManager.StatStringOverride[named.Length];
		for (int i = 0; i < named.Length; i++)
			Missions.statNameOverrides[i] = new MissionManager.StatStringOverride { stat = named[i], overrideString = "Mission" + named[i] };
	}

	private static RankPayout Payout(int rank, TN stat, int amount, TN validIf)
	{
		// The popup title is picked from the stat: CoinCount gives "RewardCoins", TokenCount gives
		// "RewardTokens", and any other stat, such as BombCount, gives "RewardPowerups". The
		// amount is always added cumulatively.
		UnlockRewards reward = Reward(stat, amount, true, "Reward" + (stat == TN.CoinCount ? "Coins" : stat == TN.TokenCount ? "Tokens" : "Powerups"));
		reward.statToCheckAgainstForValidity = validIf;
		return new RankPayout { rankNumber = rank, reward = reward };
	}

	private void BuildPayouts()
	{
		// A rank-up pays one of these at random, among those whose check stat is above zero: the
		// headphones every player owns after the first run, or the power-up's level.
		Ranks.randomPayouts = new[] { Payout(0, TN.CoinCount, 500, TN.MalwearHeadphones), Payout(0, TN.CoinCount, 1000, TN.MalwearHeadphones),
			Payout(0, TN.TokenCount, 2, TN.MalwearHeadphones), Payout(0, TN.BombCount, 3, TN.BombUpgrade), Payout(0, TN.ClockMagnetCount, 3, TN.ClockMagnetUpgrade) };
		// Each reward runs from lowAmount to highAmount: 250 to 1000 coins, 2 to 5 bombs with
		// BombUpgrade as the prerequisite, or 50 to 200 XP, which has no transactional stat.
		Rewards.unlockRewards = new[]
		{
			new RandomUnlockRewards { transactionalStat = TN.CoinCount, rewardName = "RewardCoins", lowAmount = 250, highAmount = 1000, isCoinReward = true },
			new RandomUnlockRewards { transactionalStat = TN.BombCount, rewardName = "RewardPowerups", lowAmount = 2, highAmount = 5, requirePrerequisite = true, prerequisite = TN.BombUpgrade },
			new RandomUnlockRewards { rewardName = "RewardXP", lowAmount = 50, highAmount = 200, applyRewardToXP = true },
		};
		// Each name must exist both as a "Malwear"-prefixed TransactionalNames member and as a
		// MalWearNames member, or Enum.Parse throws. The bare name doubles as the sprite name.
		// Being absent from wearSold, these pieces get zero-cost, filtered-out store rows.
		string[] seasonal = { "NewYears", "Valentines", "Pumpkin", "Turkey", "Reindeer", "FreedomHat", "Angel" };
		Rewards.malwearRewards = new MalwearRewards[seasonal.Length];
		for (int i = 0; i < seasonal.Length; i++)
			Rewards.malwearRewards[i] = new MalwearRewards { transactionalStat = (TN)Enum.Parse(typeof(TN), "Malwear" + seasonal[i]), rewardName = "Malwear" + seasonal[i],
				spriteName = seasonal[i], malWear = (MalWearManager.MalWearNames)Enum.Parse(typeof(MalWearManager.MalWearNames), seasonal[i]) };
	}

	// *** Screens ***

	/// <summary>A cover flow of entries 200 apart, and the labels of the selected one.</summary>
	private static CoverFlowPanel Strip(GameObject screen, out UILabel title, out UILabel description)
	{
		// The title and description labels are shared by every entry of the strip; Entry hands
		// each item these same two labels.
		title = Label(screen, "Title");
		description = Label(screen, "Description");
		CoverFlowPanel panel = Child<CoverFlowPanel>(screen, "Panel");
		panel.amount = 1000.0f;
		panel.minimumScaleAmount = 0.5f;
		panel.tintAtDarkest = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		return panel;
	}

	/// <summary>An entry of a strip: a click selects it; its name and text are localization keys.</summary>
	private T Entry<T>(CoverFlowPanel panel, string name, string key, UILabel title, UILabel description) where T : SetupSelectItem
	{
		GameObject entry = Button(panel.gameObject, name, name);
		// Entries are spaced 200 apart along x. childCount already includes the new entry, so on a
		// panel with no other children the first entry sits at 0 and the third at 400.
		entry.transform.localPosition = new Vector3(200 * (panel.transform.childCount - 1), 0, 0);
		// This marker is also what the social part's Offer counts to place its extra entries, so
		// the hub's Like Us offer lands after the five store tabs.
		entry.AddComponent<ScrollingPanelContents>();
		T item = entry.AddComponent<T>();
		item.scrollingPanel = panel;
		item.title = key;
		// The description key is the title key plus "Info": the hub's "Special Offers" tab uses
		// "StoreSpecialOffers" and "StoreSpecialOffersInfo".
		item.description = key + "Info";
		item.titleLabel = title;
		item.descriptionLabel = description;
		// Only a power-up's lock is a flag; the others show their text.
		item.ignoreLockFlag = true;
		// The as cast yields null for item types that are not SaleSelectItem, so only those get
		// the banner.
		SaleSelectItem sale = item as SaleSelectItem;
		if (sale != null)
			sale.saleBannerPrefab = saleBanner;
		return item;
	}

	/// <summary>"LuckyHat" as "Lucky Hat".</summary>
	private static string Words(string name)
	{
		// Inserts a space wherever a lowercase letter is followed by an uppercase one. Runs of
		// capitals stay together, so "TNT" is unchanged and "NoveltyGlasses" becomes "Novelty
		// Glasses".
		return System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
	}

	/// <summary>A price that fades to the price before the sale and back, while the fader's object
	/// is shown.</summary>
	private static UILabel Price(GameObject parent, GameObject faderObject = null)
	{
		UILabel price = Label(parent, "Cost");
		price.gameObject.AddComponent<TweenColor>().duration = 0.25f;
		// The fader goes on faderObject when one is given, so hiding that object stops the swap.
		// CoinBuy relies on this by passing its button art.
		FadeSwapText fader = (faderObject ?? price.gameObject).AddComponent<FadeSwapText>();
		fader.label = price;
		// Each price holds 1.5 seconds, with 0.2 seconds faded out between them.
		fader.holdTimeAtInitial = fader.holdTimeAtAlternate = 1.5f;
		fader.holdTimeWhenFadedOut = 0.2f;
		return price;
	}

	private static void Amount(GameObject parent, string caption, TN stat)
	{
		// The caption label carries ShowCurrentCoinAmount and its own "Amount" child. The same
		// helper serves coins and tokens on several screens, and each call makes new labels.
		ShowCurrentCoinAmount show = Label(parent, caption, caption).gameObject.AddComponent<ShowCurrentCoinAmount>();
		show.transactionalStat = stat;
		show.coinLabel = Label(show.gameObject, "Amount");
	}

	private static GameObject Badge(GameObject parent, StoreNotification.storeType type)
	{
		// The badge and its Count label sit under a Notice child of the given parent.
		// updateOnStatChange asks the notice to refresh when stats change.
		StoreNotification notice = Child<StoreNotification>(parent, "Notice");
		notice.storeNotificationType = type;
		notice.updateOnStatChange = true;
		notice.buyNotification = Child(notice.gameObject, "Badge");
		notice.buyNotificationText = Label(notice.buyNotification, "Count");
		return notice.gameObject;
	}

	private static UpgradeButton Upgrader(GameObject screen)
	{
		// One upgrade button per screen, shared by every entry in that screen's strip. Its
		// next-level description and level labels are placed on the screen, not on the button.
		UpgradeButton upgrade = Button<UpgradeButton>(screen, "Upgrade");
		upgrade.upgradeText = Label(upgrade.gameObject, "Text");
		upgrade.upgradeCostText = Price(upgrade.gameObject);
		// The fader is found on the cost label, where Price put it because no separate fader
		// object was passed.
		upgrade.fadeSwapText = upgrade.upgradeCostText.GetComponent<FadeSwapText>();
		upgrade.coinImage = Child<UISprite>(upgrade.gameObject, "Coin");
		upgrade.upgradeDescription = Label(screen, "Next");
		upgrade.levelText = Label(screen, "Level");
		upgrade.upgradeDivots = new GameObject[0];
		upgrade.successfulPurchaseSFX = Clip("Purchase");
		return upgrade;
	}

	private PowerupParameters Details(GameObject screen, bool inventory)
	{
		// One details panel per screen, shared by every entry. hasInventory is true for power-ups,
		// which have packs, and false for perks.
		PowerupParameters details = Child<PowerupParameters>(screen, "Details");
		details.hasInventory = inventory;
		details.icon = Child<UISprite>(details.gameObject, "Icon");
		details.iconSpriteName = string.Empty;
		details.lockIcon = Child(details.gameObject, "Lock");
		details.inventoryAmount = Label(details.gameObject, "Owned");
		details.upgradeDivots = new GameObject[0];
		details.saleBannerPrefab = saleBanner;
		details.iconPosition = details.icon.transform;
		return details;
	}

	/// <summary>A button that buys the stat's first level with coins, or shows it owned.</summary>
	private static BuyPurchaseItemWithCoins CoinBuy(GameObject entry, TN stat)
	{
		BuyPurchaseItemWithCoins buy = Button<BuyPurchaseItemWithCoins>(entry, "Buy");
		buy.stat = stat;
		buy.collision = buy.GetComponent<BoxCollider>();
		// The fader goes with the art, so "Owned" stays once bought.
		buy.buttonArt = Child<UISprite>(buy.gameObject, "Art").gameObject;
		buy.moneyAmount = Price(buy.gameObject, buy.buttonArt);
		buy.fadeSwapText = buy.buttonArt.GetComponent<FadeSwapText>();
		buy.coinsImage = Child<UISprite>(buy.gameObject, "Coin").gameObject;
		buy.successfulPurchaseSFX = Clip("Purchase");
		return buy;
	}

	private void BuildStoreScreens()
	{
		// Reused across screens: each Strip call points them at that screen's labels before its
		// entries are made.
		UILabel title, description;
		// The hub: a strip of the stores, each with what the coins can buy there. The coin store
		// comes first; the token store is the special offers.
		Amount(StoreScreen, "Coins", TN.CoinCount);
		Amount(StoreScreen, "Tokens", TN.TokenCount);
		CoverFlowPanel hub = Strip(StoreScreen, out title, out description);
		StoreSelectionManager selection = StoreScreen.AddComponent<StoreSelectionManager>();
		selection.scrollingPanel = hub;
		// Each tab holds a name, a store panel and a badge type. The coin store's null means it
		// gets no badge.
		object[][] tabs = { new object[] { "Coins", StoreTabs.coinStore, null }, new object[] { "Powerups", StoreTabs.inventory, StoreNotification.storeType.powerups },
			new object[] { "Perks", StoreTabs.perks, StoreNotification.storeType.perks }, new object[] { "Malwear", StoreTabs.malwear, StoreNotification.storeType.malwear },
			new object[] { "Special Offers", StoreTabs.specialOffers, StoreNotification.storeType.specialOffers } };
		foreach (object[] tab in tabs)
		{
			// The key drops spaces: "Special Offers" becomes "StoreSpecialOffers".
			SetupSelectItem entry = Entry<SetupSelectItem>(hub, (string)tab[0], "Store" + ((string)tab[0]).Replace(" ", ""), title, description);
			Button<GoToStore>(entry.gameObject, "Open", "Open").storePanel = (StoreTabs)tab[1];
			if (tab[2] != null)
				Badge(entry.gameObject, (StoreNotification.storeType)tab[2]);
			// Assigned on every pass, so it ends on the last tab's entry, which is Special Offers.
			// Moving that tab from the end of the table changes what this field refers to.
			selection.specialOffers = entry.gameObject;
		}

		// Coin packs reach billing; the free coins open the social page once each.
		Amount(CoinsScreen, "Coins", TN.CoinCount);
		CoverFlowPanel coins = Strip(CoinsScreen, out title, out description);
		// One buy button and its two labels serve every coin entry; each CoinStoreItem gets
		// references to the same three.
		CoinStoreItemButton buy = Button<CoinStoreItemButton>(CoinsScreen, "Buy");
		UILabel buyText = Label(buy.gameObject, "Price"), buyBold = Label(buy.gameObject, "Text");
		// Pack rows carry two values and social rows three. The check further down reads the third
		// value only for non-SKU rows, because && skips it when sku is true.
		object[][] packs = { new object[] { "Pack 1", PurchaseManager.PurchaseSKU.CoinPackSku1 }, new object[] { "Pack 2", PurchaseManager.PurchaseSKU.CoinPackSku2 },
			new object[] { "Pack 3", PurchaseManager.PurchaseSKU.CoinPackSku3 }, new object[] { "Pack 4", PurchaseManager.PurchaseSKU.CoinPackSku4 },
			new object[] { "Free Coins", CoinStoreItem.CoinStoreItemType.TapjoyItem, null }, new object[] { "Facebook", CoinStoreItem.CoinStoreItemType.FacebookItem, TN.FacebookCoinsUsed },
			new object[] { "Twitter", CoinStoreItem.CoinStoreItemType.TwitterItem, TN.TwitterCoinsUsed }, new object[] { "Google Plus", CoinStoreItem.CoinStoreItemType.GplusItem, TN.GooglePlusCoinsUsed } };
		foreach (object[] pack in packs)
		{
			bool sku = pack[1] is PurchaseManager.PurchaseSKU;
			// All four packs share the "CoinPack" key. Social rows key by name without spaces:
			// "Google Plus" becomes "CoinsGooglePlus".
			CoinStoreItem item = Entry<CoinStoreItem>(coins, (string)pack[0], sku ? "CoinPack" : "Coins" + ((string)pack[0]).Replace(" ", ""), title, description);
			item.itemType = sku ? CoinStoreItem.CoinStoreItemType.CoinPackItem : (CoinStoreItem.CoinStoreItemType)pack[1];
			item.coinPackSku = sku ? (PurchaseManager.PurchaseSKU)pack[1] : PurchaseManager.PurchaseSKU.Invalid;
			// Every non-SKU row, the Tapjoy row included, gets FreeCoins (500). Packs get 0.
			item.socialAmount = sku ? 0 : FreeCoins;
			item.coverFlow = coins;
			item.buyButton = buy;
			item.buyTextLabel = buyText;
			item.buyBoldLabel = buyBold;
			item.saleBanner = Child(item.gameObject, "Sale");
			item.percentOffLabel = Label(item.saleBanner, "Percent");
			// The Facebook, Twitter and Google Plus rows get a FilterByUpgrade on their coins-used
			// stat, the same pairing the social part gives its store offers. Free Coins has no
			// such stat and no filter.
			if (!sku && pack[2] != null)
				item.gameObject.AddComponent<FilterByUpgrade>().stat = (TN)pack[2];
		}

		// Power-ups: a locked one shows its requirements (its lock opens the unlock requirements)
		// and can be bought early; an unlocked one is upgraded and its packs bought.
		Amount(PowerupsScreen, "Coins", TN.CoinCount);
		CoverFlowPanel powers = Strip(PowerupsScreen, out title, out description);
		PowerupParameters details = Details(PowerupsScreen, true);
		UpgradeButton upgrade = Upgrader(PowerupsScreen);
		GameObject requirements = Child(PowerupsScreen, "Requirements");
		upgrade.unlockRequirementsText = Label(requirements, "Text");
		upgrade.progressBar1 = Child<UISlider>(requirements, "Progress");
		GameObject inventory = Child(PowerupsScreen, "Packs");
		// Three pack buttons shared by every power-up. costIndex 0 to 2 are the positions of the
		// three costs and amounts in each packs row of the store table.
		BuyInventoryButton[] packButtons = new BuyInventoryButton[3];
		for (int i = 0; i < packButtons.Length; i++)
		{
			BuyInventoryButton pack = packButtons[i] = Button<BuyInventoryButton>(inventory, "Pack " + (i + 1));
			pack.costIndex = i;
			// These start on the bomb's stats, the first power-up in the table.
			pack.stat = TN.BombCount;
			pack.upgradeStat = TN.BombUpgrade;
			pack.amountLabel = Label(pack.gameObject, "Amount");
			pack.costText = Price(pack.gameObject);
			pack.fadeSwapText = pack.costText.GetComponent<FadeSwapText>();
			pack.successfulPurchaseSFX = Clip("Purchase");
			pack.confirmSFX = Clip("Confirm");
		}
		// Only the first button carries the owned-count label, and that label sits on the packs
		// root.
		packButtons[0].currentInventoryText = Label(inventory, "Owned");
		StoreInventorySelector selector = PowerupsScreen.AddComponent<StoreInventorySelector>();
		selector.scrollingPanel = powers;
		// One map entry per power-up, in table order, linking its StoreInventoryItems value
		// (column 5) to its strip entry.
		selector.supportedItems = new StoreInventorySelector.ItemToObjectMap[powerups.Length];
		for (int i = 0; i < powerups.Length; i++)
		{
			object[] p = powerups[i];
			// The key is the name without spaces: "Clock Magnet" becomes "ClockMagnet", with
			// description "ClockMagnetInfo", the same key Descriptions put first for that
			// power-up.
			PowerupSelectItem item = Entry<PowerupSelectItem>(powers, (string)p[0], ((string)p[0]).Replace(" ", ""), title, description);
			item.stat = (TN)p[1];
			item.inventoryStat = (TN)p[2];
			item.boughtEarlyStat = (TN)p[3];
			item.lockFlag = (B)p[4];
			// Power-ups alone go by their lock flag, so this undoes the default that Entry set.
			item.ignoreLockFlag = false;
			item.powerUpParameters = details;
			item.upgradeButton = upgrade;
			item.buyInv1 = packButtons[0];
			item.buyInv2 = packButtons[1];
			item.buyInv3 = packButtons[2];
			item.RequirementsRoot = requirements;
			item.InventoryRoot = inventory;
			// requirementsPopup must already be set by BuildPopups. The lock button copies the
			// entry's flag and stats, so it has to follow the assignments above.
			ShowUnlockRequirementsScreen show = Button<ShowUnlockRequirementsScreen>(item.gameObject, "Lock", "Locked");
			item.lockObject = show.gameObject;
			show.requirementsScreen = requirementsPopup;
			show.lockedItem = item.lockFlag;
			show.stat = item.stat;
			show.boughtItemStat = item.boughtEarlyStat;
			show.showRequirementsTitle = true;
			selector.supportedItems[i] = new StoreInventorySelector.ItemToObjectMap { item = (StoreInventoryItems)p[5], listEntry = item.gameObject };
		}

		// Perks are bought level by level.
		Amount(PerksScreen, "Coins", TN.CoinCount);
		CoverFlowPanel perkStrip = Strip(PerksScreen, out title, out description);
		PowerupParameters perkDetails = Details(PerksScreen, false);
		UpgradeButton perkUpgrade = Upgrader(PerksScreen);
		foreach (TN perk in perks)
		{
			// For example QuickerClocksPerk becomes "Quicker Clocks", while the text key stays
			// "QuickerClocksPerk".
			PerkSelectItem item = Entry<PerkSelectItem>(perkStrip, Words(perk.ToString().Replace("Perk", "").Replace("Upgrade", "")), perk.ToString(), title, description);
			item.stat = perk;
			item.ignoreLockFlag = true;
			item.lockObject = Child<UISprite>(item.gameObject, "Lock").gameObject;
			item.powerUpParameters = perkDetails;
			item.upgradeButton = perkUpgrade;
		}

		// Mal's wear: buy a piece, and change what Mal wears among the pieces owned.
		Amount(MalwearScreen, "Coins", TN.CoinCount);
		CoverFlowPanel wearStrip = Strip(MalwearScreen, out title, out description);
		// Only wear sold for coins gets an entry here; won pieces come through unlocks and
		// rewards.
		foreach (string wear in wearSold)
		{
			// The key is "Malwear" plus the name, for example "MalwearLuckyHat", the same name as
			// the stat parsed below.
			SpecialOfferWithCoinsSelectItem item = Entry<SpecialOfferWithCoinsSelectItem>(wearStrip, Words(wear), "Malwear" + wear, title, description);
			item.stat = (TN)Enum.Parse(typeof(TN), "Malwear" + wear);
			item.purchaseItem = CoinBuy(item.gameObject, item.stat);
			item.myBuyButton = item.purchaseItem.gameObject;
		}
		Button<MalwearCycleHotkey>(MalwearScreen, "Change", "Change").gameObject.AddComponent<UISprite>();
		// In place of each piece's art, its name, seen wherever Mal wears it.
		for (int i = 0; i < MalWear.wearPrefabs.Length; i++)
			Label(MalWear.wearPrefabs[i], "Name", "(Mal wears: " + Words(((MalWearManager.MalWearNames)i).ToString()) + ")");

		// Special offers: freeze drops, the Elite Pack and the coin doubler for money, a token
		// for coins.
		Amount(SpecialOffersScreen, "Coins", TN.CoinCount);
		Amount(SpecialOffersScreen, "Tokens", TN.TokenCount);
		CoverFlowPanel offers = Strip(SpecialOffersScreen, out title, out description);
		object[][] skus = { new object[] { "Freeze Drops 1", PurchaseManager.PurchaseSKU.FreezeDropSku1 }, new object[] { "Freeze Drops 2", PurchaseManager.PurchaseSKU.FreezeDropSku2 },
			new object[] { "Freeze Drops 3", PurchaseManager.PurchaseSKU.FreezeDropSku3 }, new object[] { "Elite Pack", PurchaseManager.PurchaseSKU.ElitePackSku },
			new object[] { "Coin Doubler", PurchaseManager.PurchaseSKU.CoinDoublerSku } };
		foreach (object[] offer in skus)
		{
			PurchaseManager.PurchaseSKU sku = (PurchaseManager.PurchaseSKU)offer[1];
			string name = (string)offer[0];
			BuyPurchaseItem buyItem;
			// All three freeze drop entries share the "FreezeDrops" text keys and differ only by
			// SKU. The other offers key by name without spaces, such as "ElitePack".
			if (name.StartsWith("Freeze"))
			{
				FreezeDropsSelectItem item = Entry<FreezeDropsSelectItem>(offers, name, "FreezeDrops", title, description);
				item.sku = sku;
				item.purchaseItem = buyItem = Button<BuyPurchaseItem>(item.gameObject, "Buy");
				item.myBuyButton = buyItem.gameObject;
			}
			else
			{
				SpecialOfferSelectItem item = Entry<SpecialOfferSelectItem>(offers, name, name.Replace(" ", ""), title, description);
				item.sku = sku;
				item.purchaseItem = buyItem = Button<BuyPurchaseItem>(item.gameObject, "Buy");
				item.myBuyButton = buyItem.gameObject;
			}
			// Set after the branch, so both kinds of entry get a price label on their buy button.
			buyItem.priceLabel = Label(buyItem.gameObject, "Price");
		}
		// Added after the SKU entries, so it is the strip's last entry. It spends coins through
		// CoinBuy on TokenCount, the stat of the 250-coin token row in the store table.
		SpecialOfferWithCoinsSelectItem token = Entry<SpecialOfferWithCoinsSelectItem>(offers, "Token", "StoreToken", title, description);
		token.stat = TN.TokenCount;
		token.purchaseItem = CoinBuy(token.gameObject, TN.TokenCount);
		token.myBuyButton = token.purchaseItem.gameObject;
	}

	private void BuildMissionScreens()
	{
		// The missions: three rows with their progress, a skip for coins while open, and the
		// reward once all three are done. After a game that completed one, Back waits for a tap;
		// it leads on to the game's results, whose tally pays a rank-up.
		MissionRequirementsScreen list = MissionsScreen.AddComponent<MissionRequirementsScreen>();
		// The same notification-level component the main menu gets.
		MissionsScreen.AddComponent<SetNotificationLevel>();
		// One skip popup serves all three rows; each row's skip button points at it and at its
		// single Skip button.
		GameObject skipPopup = ScreenRoot("Skip Mission");
		SkipMissionButton skip = Button<SkipMissionButton>(skipPopup, "Skip", "Skip");
		skip.coinCostLabels = new[] { Label(skip.gameObject, "Cost") };
		skip.notEnoughText = Label(skipPopup, "Text");
		skip.successfulPurchaseSFX = Clip("Purchase");
		skip.disabledBuyButton = Button<GoToStore>(skipPopup, "Get Coins", "Get Coins").gameObject;
		Button<GoToPreviousMenu>(skipPopup, "Cancel", "Cancel").parentMenu = skipPopup;
		// Exactly three rows, named Mission 1 to Mission 3.
		list.rows = new MissionRequirementsScreen.MissionRow[3];
		for (int i = 0; i < list.rows.Length; i++)
		{
			GameObject row = Child(MissionsScreen, "Mission " + (i + 1));
			list.rows[i] = new MissionRequirementsScreen.MissionRow { row = row, instructions = Label(row, "Text"), progress = Child<UISlider>(row, "Progress"),
				completedMark = Label(row, "Done", "Done!").gameObject, justCompletedMark = Label(row, "New", "New!").gameObject };
			GoToSkipMissions skipRow = Button<GoToSkipMissions>(row, "Skip", "Skip");
			// missionID is the row's index, 0 to 2.
			skipRow.missionID = i;
			skipRow.skipMissionButton = skip;
			skipRow.menuSkipMission = skipPopup;
			skipRow.missionReqScreen = list;
			list.rows[i].skipButton = skipRow.gameObject;
		}
		// This Back button comes from the menu part's loop over screens. Without it, Find returns
		// null and .gameObject throws.
		list.topButtons = MissionsScreen.transform.Find("Back").gameObject;
		list.tapToContinue = Button<ShowMissionReqTopButtons>(MissionsScreen, "Continue", "Tap to continue").gameObject;
		// Links the continue button back to this screen's component, so both must exist before
		// this line.
		list.tapToContinue.GetComponent<ShowMissionReqTopButtons>().missionReq = list;
		list.rewardsButton = Button<GoToRewards>(MissionsScreen, "Reward", "Open your reward!").gameObject;
	}

	private static NotificationParams PopupParams(GameObject popup)
	{
		// Serves both the unlock and the rank-up popups. Each gets a title, two text labels and
		// three kinds of icon: a sprite, a wear sprite and a texture for a mode or area.
		NotificationParams parms = popup.AddComponent<NotificationParams>();
		parms.title = Label(popup, "Title");
		parms.popUpDescription = Label(popup, "Text");
		parms.popUpDescriptionDetail = Label(popup, "Detail");
		parms.icon = Child<UISprite>(popup, "Icon");
		parms.iconMalwear = Child<UISprite>(popup, "Wear Icon");
		parms.iconModeLevel = Child<UITexture>(popup, "Picture");
		return parms;
	}

	private Notification DropDown(string name)
	{
		// Each drop-down is its own root, with a tween from y 400 down to 300 over half a second.
		Notification note = Root(name).AddComponent<Notification>();
		note.dropDown = note.gameObject.AddComponent<TweenPosition>();
		note.dropDown.from = new Vector3(0, 400, 0);
		note.dropDown.to = new Vector3(0, 300, 0);
		note.dropDown.duration = 0.5f;
		// Disabled so it does not play by itself. The object is then moved to the tween's start,
		// so it begins at the raised point.
		note.dropDown.enabled = false;
		note.transform.localPosition = note.dropDown.from;
		// Unlike PopupParams, this has no title or pictures, only an icon and two text labels.
		NotificationParams parms = Child<NotificationParams>(note.gameObject, "Params");
		parms.icon = Child<UISprite>(parms.gameObject, "Icon");
		parms.popUpDescription = Label(parms.gameObject, "Text");
		parms.popUpDescriptionDetail = Label(parms.gameObject, "Detail");
		return note;
	}

	private void BuildPopups()
	{
		// What progress unlocked, with "try it now" for a mode or an area and "wear it" for wear.
		Unlocks.unlockNotification = UnlockPopup = ScreenRoot("Unlocked");
		NotificationParams parms = PopupParams(UnlockPopup);
		// The Try It Now button serves both as the message and as the switch-now object.
		parms.message = Button<NotificationMessage>(UnlockPopup, "Try It Now", "Try It Now");
		parms.switchNowObject = parms.message.gameObject;
		parms.equipObject = Button<MalwearEquipHotkey>(UnlockPopup, "Wear It", "Wear It").gameObject;
		Button<CloseUnlockedSomething>(UnlockPopup, "OK", "OK");
		// A rank-up prize is told by its picture.
		GameObject rankUp = Unlocks.rankUpRewardNotification = ScreenRoot("Rank Up");
		parms = PopupParams(rankUp);
		// On the rank-up popup, Collect fills the equip slot and the shine fills the switch-now
		// slot, so the same fields serve a different layout.
		parms.equipObject = Button<CloseUnlockedSomething>(rankUp, "Collect", "Collect").gameObject;
		parms.switchNowObject = Child(rankUp, "Shine");
		// The achievement and mission drop-downs are built the same way and differ only by name.
		Unlocks.unlockAchievement = DropDown("Achievement Drop-down");
		Unlocks.missionCompleteNotification = DropDown("Mission Drop-down");

		// A locked item's requirements and its price to unlock it early.
		requirementsPopup = ScreenRoot("Unlock Requirements");
		// The unlock-early button holds the popup itself, StoreScreen and every label the popup
		// shows.
		UpgradeEarlyButton early = Button<UpgradeEarlyButton>(requirementsPopup, "Unlock");
		early.thisMenu = requirementsPopup;
		early.storeMenu = StoreScreen;
		early.successfulPurchaseSFX = Clip("Purchase");
		early.heading = Label(requirementsPopup, "Heading");
		early.requirement1 = Child(requirementsPopup, "Requirement");
		early.reqText1 = Label(early.requirement1, "Text");
		early.progressBar1 = Child<UISlider>(early.requirement1, "Progress");
		early.unlockEarlyInstructionText = Label(requirementsPopup, "Instructions");
		early.unlockOrGetCoinsText = Label(early.gameObject, "Label");
		early.coinText = Label(early.gameObject, "Cost");
		Button<GoToPreviousMenu>(requirementsPopup, "Close", "Close").parentMenu = requirementsPopup;

		// The achievements, from More Stuff, with the points earned.
		GameObject achievements = ScreenRoot("Achievements", Analytics.Event.ShowAchievements);
		// Adds the entry point to More Stuff, beside the Credits and Stats buttons from the menu
		// part.
		MenuButton(MoreStuffScreen, "Achievements", achievements);
		Button<GoToPreviousMenu>(achievements, "Back", "Back").parentMenu = achievements;
		ShowNumberOfAchievements count = Label(achievements, "Points").gameObject.AddComponent<ShowNumberOfAchievements>();
		// display and Unlocks.achievementProgress are the same component.
		AchievementsDisplay display = Unlocks.achievementProgress = achievements.AddComponent<AchievementsDisplay>();
		display.grid = Child<UIGrid>(achievements, "Grid");
		// The points label reads the same grid that the display fills.
		count.achievementList = display.grid.gameObject;
		// One prefab serves every achievement; its labels and done mark are attached before the
		// display uses it.
		display.itemPrefab = Prefab("Achievement");
		AchievementSelectItem achievement = display.itemPrefab.AddComponent<AchievementSelectItem>();
		achievement.titleLabel = Label(display.itemPrefab, "Title");
		achievement.descriptionLabel = Label(display.itemPrefab, "Text");
		achievement.worthLabel = Label(display.itemPrefab, "Worth");
		achievement.completedMark = Label(display.itemPrefab, "Done", "Done!").gameObject;
	}

	private void BuildRewards()
	{
		// The reward after a set of missions: the curtains open on a present; a tap opens it and
		// shows what it held; Collect closes the curtains and makes new missions.
		Curtains.curtainAnimator = Curtains.gameObject.AddComponent<Animation>();
		// The clips are in play order: open, idle, close. Only the idle clip, at index 1, loops.
		Curtains.curtainAnimator.clips = new[] { AnimClip("CurtainOpen", 1.0f), AnimClip("CurtainIdle", 2.0f), AnimClip("CurtainClose", 1.0f) };
		Curtains.curtainAnimator.clips[1].wrapMode = WrapMode.Loop;
		Curtains.curtainsUpSFX = Clip("Curtains Up");
		Curtains.curtainsDownSFX = Clip("Curtains Down");
		Label(RewardsScreen, "Title", "Your Reward!");
		// The scene and its present parameters both live on RewardsWorld, while their labels and
		// icon are on RewardsScreen.
		RewardsScene scene = RewardsWorld.AddComponent<RewardsScene>();
		GetDailyRewardParams present = scene.dailyReward = RewardsWorld.AddComponent<GetDailyRewardParams>();
		present.awardName = Label(RewardsScreen, "Award");
		present.description = Label(RewardsScreen, "Text");
		present.icon = Child<UITexture>(RewardsScreen, "Icon");
		CloseRewards close = Button<CloseRewards>(RewardsScreen, "Collect", "Collect");
		close.parentMenu = RewardsScreen;
		present.closeButton = close.gameObject;
		// The present is a button on RewardsWorld whose paramManager points back to present, and
		// present.blob is that same button object.
		present.getRewardButton = Button<DailyRewardOpenedButton>(RewardsWorld, "Present");
		present.getRewardButton.paramManager = present;
		present.blob = present.getRewardButton.gameObject;
		Animation poke = present.blob.AddComponent<Animation>();
		poke.clip = AnimClip("poke", 0.4f);
		// Each blob part is a MeshRenderer child of the present.
		Func<string, Renderer> part = name => Child<MeshRenderer>(present.blob, name);
		present.rewardBlob = new RewardsScene.RewardBlob { blobRenderer = part("Blob"), bevelRenderer = part("Bevel"), eyeLeftRenderer = part("Eye Left"),
			eyeRightRenderer = part("Eye Right"), ribbonRenderer = part("Ribbon") };
		// Blob and ribbon materials line up by colour index, so index 0 is red in both arrays. The
		// eye material is the same for all three.
		string[] colours = { "Red", "Blue", "Green" };
		present.blobMaterials = new RewardsScene.BlobMaterial[colours.Length];
		present.ribbonMaterials = new Material[colours.Length];
		for (int i = 0; i < colours.Length; i++)
		{
			present.blobMaterials[i] = new RewardsScene.BlobMaterial { blobMaterial = Material(colours[i] + " Blob"), bevelMaterial = Material(colours[i] + " Bevel"), eyeMaterial = Material("Eye") };
			present.ribbonMaterials[i] = Material(colours[i] + " Ribbon");
		}
		present.fx = Prefab("Present FX");
		present.fx.AddComponent<ParticleSystem>();
		present.confirmSfx = Clip("Confirm");
		present.sfx = Clip("Present");
		// Four possible presents, each added cumulatively with its popup title: 1000 or 2500
		// coins, 3 tokens or 3 freeze drops.
		scene.dailyRewards = new[] { Reward(TN.CoinCount, 1000, true, "RewardCoins"), Reward(TN.CoinCount, 2500, true, "RewardCoins"),
			Reward(TN.TokenCount, 3, true, "RewardTokens"), Reward(TN.FreezeDropCount, 3, true, "RewardFreezeDrops") };
	}

	private void BuildMenuHooks()
	{
		// The main menu shows the rank, the coins and tokens, and on the store button what the
		// coins can buy.
		ShowRank rankShown = Child<ShowRank>(MainMenu, "Rank");
		rankShown.rankText = Label(rankShown.gameObject, "Text");
		rankShown.rankSlider = Child<UISlider>(rankShown.gameObject, "Bar");
		Amount(MainMenu, "Coins", TN.CoinCount);
		Amount(MainMenu, "Tokens", TN.TokenCount);
		// The Store button is the one MenuButton made in the menu part. Its badge uses the all
		// type, while the hub's tabs each use their own type.
		Badge(MainMenu.transform.Find("Store").gameObject, StoreNotification.storeType.all);

		// Development build only: they go with the reset button, which removes itself otherwise.
		GameObject reset = OptionsScreen.transform.Find("Reset").gameObject;
		Button<GiveXP>(reset, "Give XP", "Give XP");
		// Each debug button is given a stat and an amount: 10000 coins here, 1 token below.
		DebugAddTransaction coins = Button<DebugAddTransaction>(reset, "Add Coins", "+10,000 Coins");
		coins.stat = TN.CoinCount;
		coins.amount = 10000;
		DebugAddTransaction tokens = Button<DebugAddTransaction>(reset, "Add Token", "+1 Token");
		tokens.stat = TN.TokenCount;
		tokens.amount = 1;
	}
}
