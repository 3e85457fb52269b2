/*
 * Checks the store and progression from a returning player's start. It uses the host's scene and
 * typed commands, the coin and item counts read back through Has, and the statistics the game
 * keeps. Start builds the run, development or not, skips the tutorial and gives coins.
 * FinishTutorial and EndGame record what a finished tutorial or game would, without playing. They
 * then let missions, ranks and the game flow react, and Settle lets the resulting popups appear
 * before the next command. Several tests chain long command runs through Run, so each step depends
 * on the screen the one before it left on top.
 */
using UnityEngine;
using Xunit;
using TN = TransactionalNames;

/// <summary>
/// The store and progression from the start, through the host's scene and typed commands: the
/// store's tabs, billing, badges and sales, tokens, missions, rank, unlocks, rewards, Mal's wear,
/// the credits' achievement and the development buttons.
/// </summary>
public class HostStoreTests : EngineTest
{
	// A returning player on the main menu, with coins.
	private void Start(int coins = 0, bool development = false)
	{
		Build(development);
		commands.Settle();
		commands.Run("click Tutorial/Skip");
		// Coins are given after the skip, so they land on the main menu's count.
		Give(TN.CoinCount, coins);
	}

	/// <summary>
	/// Reads a label's text by scene path. The object must exist, because Find returning null
	/// throws here.
	/// </summary>
	private static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	private void Run(params string[] lines)
	{
		foreach (string line in lines)
			commands.Run(line);
	}

	// The end of the tutorial as GameFlowController records it; finishing it fills the tokens.
	private void FinishTutorial()
	{
		// Recording one tutorial game and notifying missions is what pays the Fast Learner
		// achievement and fills the tokens to 5. Settle lets the popup show before look reads it.
		Statistics.GetInstance().Record(StatNames.TutorialGamesPlayed, 1);
		scene.Missions.NotifyStatsUpdated();
		commands.Settle();
		Assert.Contains("Fast Learner", commands.Look());
		Assert.Equal(5, Has(TN.TokenCount));
	}

	// The end of a game as the rules record it, without playing one.
	private void EndGame(long score)
	{
		// Stats are recorded first, then XP from the score, then the mission check, all before
		// GameOver. That way the game over screen and the Missions screen that follows it see the
		// finished game.
		Statistics.GetInstance().RecordAdditive(StatNames.TotalGamesPlayed, 1);
		Statistics.GetInstance().RecordAdditive(StatNames.CumulativeScoreAny, score);
		scene.Ranks.AddXp(scene.Ranks.ScoreToXp(score), false);
		scene.Missions.CheckForCompletion();
		scene.Flow.GameOver();
		commands.Settle();
	}

	[Fact]
	public void LockedPowerupIsBoughtEarlyFromItsRequirementsThenUpgradedAndStocked()
	{
		Start(5000);
		Run("click Main Menu/Store", "click Store/Panel/Powerups/Open", "click Powerups Store/Panel/Clock Magnet",
			"click Powerups Store/Panel/Clock Magnet/Lock");
		// Clicking the lock opens the requirements. Rank 2 is needed and the player is at rank 0,
		// so Unlock pays coins to skip the requirement.
		Assert.Equal("Unlock Requirements", Top);
		Assert.Contains("Reach rank 2 (0/2)", commands.Look());
		Run("click Unlock Requirements/Unlock");
		Assert.Contains("Unlocked!", commands.Look());
		// Two popups follow the unlock, "Unlocked!" and then "Bonus Reward!", and each takes its
		// own OK.
		Run("click Unlocked/OK");
		Assert.Contains("Bonus Reward!", commands.Look());
		Run("click Unlocked/OK", "click Powerups Store/Upgrade", "click Powerups Store/Packs/Pack 2");

		Assert.Equal("Powerups Store", Top);
		Assert.Equal(2, Has(TN.ClockMagnetUpgrade));
		Assert.Equal(13, Has(TN.ClockMagnetCount));
		// The three charges leave 950 of the 5000.
		Assert.Equal(5000 - 2500 - 750 - 800, Has(TN.CoinCount));
		Assert.Contains("You have 13", commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ADestroyedCoinDisplayNoLongerFollowsTheCoins()
	{
		Start();
		UILabel amount = GameObject.Find("Main Menu/Coins/Amount").GetComponent<UILabel>();
		// Destroys the whole coin display. After more coins are given, the kept label still reads
		// "0", so the destroyed display stops following the coin count.
		Object.Destroy(amount.transform.parent.gameObject);
		commands.Settle();
		Give(TN.CoinCount, 100);
		Assert.Equal("0", amount.text);
	}

	[Fact]
	public void CoinsBuyAPerkAndATokenAndAShortfallLeadsThroughTheDialogToTheCoinStore()
	{
		Start(1300);
		Run("click Main Menu/Store", "click Store/Panel/Perks/Open", "click Perks Store/Panel/Chain Booster", "click Perks Store/Upgrade", "back",
			"click Store/Panel/Special Offers/Open", "click Special Offers/Panel/Token", "click Special Offers/Panel/Token/Buy", "back",
			"click Store/Panel/Malwear/Open", "click Malwear Store/Panel/Crown", "click Malwear Store/Panel/Crown/Buy");
		Assert.Equal(1, Has(TN.ChainBoosterPerk));
		Assert.Equal(1, Has(TN.TokenCount));
		// 1300 coins cover the perk and the token and leave 50. At that point the crown is
		// unaffordable and a Get Coins dialog shows instead.
		Assert.Equal(50, Has(TN.CoinCount));
		Assert.Contains("Get Coins", commands.Look());

		Run("click Confirmation Dialog/Accept");
		Assert.Equal("Store", Top);
		// Accepting the dialog stays on the store screen but turns it into the coin store, and the
		// crown is still not owned.
		Assert.Equal("Coin Store", Text("Store/Title"));
		Assert.Equal(0, Has(TN.MalwearCrown));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CoinPacksAndMoneyOffersReachBillingWhichAnswersUnpaidAndFreeCoinsComeOnce()
	{
		Start();
		string printed = Printed(() => Run("click Main Menu/Store", "click Store/Panel/Coins/Open", "click Coin Store/Panel/Pack 2", "click Coin Store/Buy",
			"back", "click Store/Panel/Special Offers/Open", "click Special Offers/Panel/Freeze Drops 2", "click Special Offers/Panel/Freeze Drops 2/Buy",
			"click Special Offers/Panel/Elite Pack", "click Special Offers/Panel/Elite Pack/Buy"));
		// Billing answers each of the three money purchases as unpaid, so nothing is granted and
		// the three counts add up to 0.
		Assert.Contains("purchase of coins_25000 not completed: unpaid", printed);
		Assert.Contains("purchase of freezedrops_15 not completed: unpaid", printed);
		Assert.Contains("purchase of elitepack not completed: unpaid", printed);
		Assert.Equal(0, Has(TN.CoinCount) + Has(TN.FreezeDropCount) + Has(TN.ElitePackUnlocked));

		// The Twitter entry in the coin store pays 500 after the two-second wait. It then
		// disappears, so it pays only once.
		Run("back", "click Store/Panel/Coins/Open", "click Coin Store/Panel/Twitter", "click Coin Store/Buy", "wait 2");
		Assert.Contains("Thanks! You earned 500 coins.", commands.Look());
		Run("click Confirmation Dialog/Accept");
		Assert.Null(GameObject.Find("Coin Store/Panel/Twitter"));
		Assert.Equal(500, Has(TN.CoinCount));
	}

	[Fact]
	public void TheCoinDoublerAndTheAreasAreCalledWhatTheTextCallsThem()
	{
		Start();
		FinishTutorial();
		Run("click Main Menu/Store", "click Store/Panel/Special Offers/Open", "click Special Offers/Panel/Coin Doubler");
		Assert.Contains("Double the coins and XP from every game", commands.Look());
		// Only Wuk's area is set as unlocked, so area select names it and shows "???" for an area
		// still locked.
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.WukAreaUnlocked, true);
		Run("back", "back", "click Main Menu/Play", "click Game Setup/Play");
		string areas = commands.Look();
		Assert.Contains("Wuk's Place", areas);
		Assert.Contains("???", areas);
	}

	[Fact]
	public void BadgesCountWhatTheCoinsBuyAndSalesWearBannersWithTheOldPrice()
	{
		Start();
		// With no coins, the store's badge is inactive. After 1000 coins it counts 7 affordable
		// items.
		Assert.False(GameObject.Find("Main Menu/Store/Notice").transform.Find("Badge").gameObject.activeSelf);
		Give(TN.CoinCount, 1000);
		commands.Settle();
		// The five perks, the glasses and a token.
		Assert.Equal("7", Text("Main Menu/Store/Notice/Badge/Count"));
		Run("click Main Menu/Store");
		Assert.Equal("5", Text("Store/Panel/Perks/Notice/Badge/Count"));
		// Powerups get no badge object at all at this coin count.
		Assert.Null(GameObject.Find("Store/Panel/Powerups/Notice/Badge"));

		Run("click Store/Panel/Malwear/Open", "click Malwear Store/Panel/Pirate");
		Assert.NotNull(GameObject.Find("Malwear Store/Panel/Pirate/Sale Banner(Clone)"));
		Assert.Null(GameObject.Find("Malwear Store/Panel/Bunny/Sale Banner(Clone)"));
		FadeSwapText price = GameObject.Find("Malwear Store/Panel/Pirate/Buy/Art").GetComponent<FadeSwapText>();
		// The sale price of 1,875 is a quarter off the old 2,500. The old price is the text the
		// button fades to.
		Assert.Equal("1,875", price.initialText);
		Assert.Equal("2,500", price.alternativeText);
	}

	[Fact]
	public void TokensRechargeHourlyAPlaySpendsOneAndWithNoneLeftPlayLeadsToTheTokenStore()
	{
		Start(300);
		// One hour and one second of waiting recharges one token, and starting an Easy game spends
		// it.
		Run("wait 3601");
		Assert.Equal(1, Has(TN.TokenCount));
		Run("click Main Menu/Play", "click Game Setup/Modes/Easy", "click Game Setup/Play");
		Assert.Equal("Area Select", Top);
		Assert.Equal(0, Has(TN.TokenCount));

		// With no tokens, Play leads to the store titled Special Offers. There one token costs
		// 250, so the 300 coins become 50.
		Run("back", "click Game Setup/Play");
		Assert.Equal("Store", Top);
		Assert.Equal("Special Offers", Text("Store/Title"));
		Run("click Store/Panel/Special Offers/Open", "click Special Offers/Panel/Token", "click Special Offers/Panel/Token/Buy");
		Assert.Equal(1, Has(TN.TokenCount));
		Assert.Equal(50, Has(TN.CoinCount));
	}

	[Fact]
	public void AGameCompletesAMissionTheMissionsScreenFollowsAndAnotherIsSkippedForCoins()
	{
		Start(600);
		FinishTutorial();
		Run("click Main Menu/Missions");
		Assert.Contains("Play a game", commands.Look());
		// The score mission counts the game's points toward 1,000, so after a 300-point game it
		// reads 300/1,000.
		Assert.Contains("Score 1,000 points (0/1,000)", commands.Look());
		Run("back");

		EndGame(300);
		Assert.Equal("Missions", Top);
		// The stack's second entry is Game Over, so Missions was pushed over the game over screen.
		Assert.Equal("Game Over", scene.ScreenStack.ToArray()[1].name);
		string look = commands.Look();
		Assert.Contains("Score 1,000 points (300/1,000)", look);
		Assert.Contains("New!", look);
		Assert.Contains("Complete!", look);
		Run("click Missions/Continue");
		GameObject skip = null;
		// Slots are scanned from 1 until one has a Skip button, because the slot holding a
		// skippable mission is not fixed.
		for (int i = 1; skip == null; i++)
			skip = GameObject.Find("Missions/Mission " + i + "/Skip");
		Run("click " + Commands.PathOf(skip.transform));
		Assert.Contains("Skip this mission for 500 coins?", commands.Look());
		Run("click Skip Mission/Skip");
		Assert.Equal("Missions", Top);
		// Skipping costs 500 of the 600 coins, and one Skip link is left on the screen.
		Assert.Equal(100, Has(TN.CoinCount));
		Assert.Single(GameObject.Find("Missions").GetComponentsInChildren<GoToSkipMissions>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AGamesXpRaisesTheRankBarAndARankUpPaysAPrize()
	{
		Start();
		EndGame(990);
		Run("click Game Over/Main Menu", "click Main Menu/More", "click More Stuff/Stats");
		// The 990-point game gives 99 of the 100 XP rank 0 needs, so the rank stays at 0.
		Assert.Contains("99/100", commands.Look());
		Assert.Contains("Rank 0", commands.Look());

		// The game-over tally pays the rank-up.
		long newRank, newXp;
		long before = Has(TN.CoinCount) + Has(TN.TokenCount);
		// From rank 0 with 99 XP and 5 more, the call reports rank 1. With its last argument true
		// it also opens Rank Up, whose prize raises coins plus tokens.
		scene.Ranks.FigureOutNewRank(0, 99, 5, out newRank, out newXp, true);
		commands.Settle();
		Assert.Equal("Rank Up", Top);
		Run("click Rank Up/Collect");
		Assert.Equal("Stats", Top);
		Assert.Equal(1, newRank);
		Assert.True(Has(TN.CoinCount) + Has(TN.TokenCount) > before);

		// Rank 2 unlocks the clock magnet: its popup follows the prize's, once collected.
		Statistics.GetInstance().Record(StatNames.GameRank, newRank);
		scene.Ranks.AddXp(10000, true);
		commands.Settle();
		Run("click Rank Up/Collect");
		Assert.Equal("Unlocked", Top);
		Assert.Contains("Clock Magnet", commands.Look());
	}

	[Fact]
	public void ProgressUnlocksAModeWearAPowerupAndAnAreaEachWithItsPopup()
	{
		Start();
		FinishTutorial();
		// Recording 4 games after the tutorial queues several unlock popups on the same Unlocked
		// screen. Each button answers the popup currently showing: Try It Now switches to Timed,
		// Wear It dresses Mal in Professional, and the next OK leaves one bomb upgrade.
		Statistics.GetInstance().Record(StatNames.TotalGamesPlayed, 4);
		commands.Settle();
		Assert.Contains("Timed Mode", commands.Look());
		Run("click Unlocked/Try It Now");
		Assert.Equal(GameFlowController.GameModeType.Timed, scene.Flow.GameMode);
		Assert.Contains("Professional", commands.Look());
		Run("click Unlocked/Wear It", "click Unlocked/OK");
		Assert.Equal(1, Has(TN.BombUpgrade));
		Run("click Unlocked/OK");
		Assert.Equal("Main Menu", Top);
		Assert.Contains("(Mal wears: Professional)", commands.Look());

		Statistics.GetInstance().Record(StatNames.TotalGamesPlayed, 5);
		commands.Settle();
		Assert.Contains("Desert Canyon", commands.Look());
		Run("click Unlocked/Try It Now");
		// Try It Now on an area selects it but stays on the main menu, and the unlock popup is
		// closed.
		Assert.Equal("Desert Canyon", scene.Levels.GetSelectedEnvironment());
		Assert.Equal("Main Menu", Top);
		Assert.False(scene.UnlockPopup.activeSelf);
	}

	[Fact]
	public void GameSetupOpensOnTheModeTryItNowSet()
	{
		Start();
		FinishTutorial();
		// Game Setup is opened once before the mode changes, so this checks that reopening it
		// picks up the Timed mode set by Try It Now.
		Run("click Main Menu/Play", "back");
		Statistics.GetInstance().Record(StatNames.TotalGamesPlayed, 3);
		commands.Settle();
		Run("click Unlocked/Try It Now", "click Unlocked/OK", "click Main Menu/Play");
		Assert.Equal("Timed", Text("Game Setup/Title"));
		Assert.Equal(GameFlowController.GameModeType.Timed, scene.Flow.GameMode);
	}

	[Fact]
	public void TheRewardOpensBehindTheCurtainsAndCollectingItMakesNewMissions()
	{
		Start();
		FinishTutorial();
		// Completing all three missions makes the Reward button appear. Present pays into coins,
		// tokens or freeze drops, so the test checks their sum.
		for (int i = 0; i < 3; i++)
			scene.Missions.SetMissionComplete(i);
		long before = Has(TN.CoinCount) + Has(TN.TokenCount) + Has(TN.FreezeDropCount);
		Run("click Main Menu/Missions", "click Missions/Reward");
		Assert.Equal("Rewards", Top);
		Assert.True(scene.Curtains.gameObject.activeSelf);
		Assert.Contains("Tap to open your reward for the missions!", commands.Look());
		Run("click Rewards Scene/Present");
		Assert.DoesNotContain("Tap to open", commands.Look());
		Assert.True(Has(TN.CoinCount) + Has(TN.TokenCount) + Has(TN.FreezeDropCount) > before);

		Run("click Rewards/Collect", "wait 2");
		Assert.Equal("Missions", Top);
		// Collect and the two-second wait put both the rewards world and the curtains away, and
		// new missions start at 0.
		Assert.False(scene.RewardsWorld.activeSelf || scene.Curtains.gameObject.activeSelf);
		Assert.Contains("Play 3 games (0/3)", commands.Look());
		Assert.Null(GameObject.Find("Missions/Reward"));
	}

	[Fact]
	public void ASetOfMissionsPaysOneRewardThoughTheAppClosesBeforeCollect()
	{
		Start();
		FinishTutorial();
		for (int i = 0; i < 3; i++)
			scene.Missions.SetMissionComplete(i);
		Run("click Main Menu/Missions", "click Missions/Reward", "click Rewards Scene/Present");
		long paid = Has(TN.CoinCount) + Has(TN.TokenCount) + Has(TN.FreezeDropCount);
		// Restarting after Present and before Collect must not pay again. The second Present
		// leaves the sum where it was.
		Restart();
		Run("click Tip/Close", "click Main Menu/Missions", "click Missions/Reward", "click Rewards Scene/Present");
		Assert.Equal(paid, Has(TN.CoinCount) + Has(TN.TokenCount) + Has(TN.FreezeDropCount));
	}

	// A hard roll at rank 10 draws from the rank-10 missions, not from those of rank 5.
	[Fact]
	public void AHardRollAtRankTenDrawsARankTenMission()
	{
		Start();
		FinishTutorial();
		// Mission 14 is moved to the rank-10 phase, and a chance of 1 makes every roll hard.
		scene.Missions.missionList[14].missionPhase = MissionManager.MissionPhase.AboveRank10;
		scene.Missions.percentChanceOfHard = 1;
		Statistics.GetInstance().Record(StatNames.MissionsCompleted, 2);
		Statistics.GetInstance().Record(StatNames.GameRank, 10);
		scene.Missions.CreateNewMissions();
		Assert.Equal(14, Statistics.GetInstance().GetLong(StatNames.Mission1BaseIndex));
		Assert.Equal(0, Statistics.GetInstance().GetLong(StatNames.Mission2Valid));
	}

	// At rank 5 the second slot rolls hard and finds no rank-5 mission, then the third rolls an
	// ordinary one (as the seed makes them): that one is kept in the second slot.
	[Fact]
	public void AMissionFoundForTheThirdSlotWhenNoneFitsTheSecondIsSavedToTheSecond()
	{
		Start();
		FinishTutorial();
		MissionManager.MissionDefinition[] all = scene.Missions.missionList;
		// The list is cut to four entries, so index 3 is the tenth original mission.
		scene.Missions.missionList = new[] { all[0], all[1], all[2], all[10] };
		scene.Missions.percentChanceOfHard = 0.5f;
		Statistics stats = Statistics.GetInstance();
		stats.Record(StatNames.MissionsCompleted, 2);
		stats.Record(StatNames.GameRank, 5);
		stats.Record(StatNames.Mission2Valid, 0);
		stats.Record(StatNames.Mission3Valid, 0);
		// The fixed seed makes the second slot's roll hard and the third's ordinary on every run.
		UnityEngine.Random.seed = 9;
		scene.Missions.NotifyStatsUpdated();
		commands.Settle();
		Assert.Equal(3, stats.GetLong(StatNames.Mission2BaseIndex));
		Assert.Equal(0, stats.GetLong(StatNames.Mission3Valid));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WearIsBoughtChangeGoesThroughTheOwnedPiecesThenOffAndTheWearIsKeptAfterARestart()
	{
		Start(2000);
		FinishTutorial();
		Run("click Main Menu/Store", "click Store/Panel/Malwear/Open", "click Malwear Store/Panel/Pirate", "click Malwear Store/Panel/Pirate/Buy");
		Assert.Equal(1, Has(TN.MalwearPirate));
		Assert.Contains("Owned", commands.Look());
		// Change puts on the Pirate piece just bought, and the main menu shows it.
		Run("click Malwear Store/Change", "back", "back");
		Assert.Contains("(Mal wears: Pirate)", commands.Look());

		Restart();
		Assert.Contains("(Mal wears: Pirate)", commands.Look());
		// After the restart, one Change takes the wear off and the next puts on Headphones. Change
		// steps through the owned pieces, with none in between.
		Run("click Main Menu/Store", "click Store/Panel/Malwear/Open", "click Malwear Store/Change", "back", "back");
		Assert.DoesNotContain("(Mal wears:", commands.Look());
		Run("click Main Menu/Store", "click Store/Panel/Malwear/Open", "click Malwear Store/Change", "back", "back");
		Assert.Contains("(Mal wears: Headphones)", commands.Look());
	}

	[Fact]
	public void ReplayingTheCreditsEarnsTheirAchievementShownInTheAchievementsList()
	{
		Start();
		Run("click Main Menu/More", "click More Stuff/Credits", "click Credits/Replay");
		string look = commands.Look();
		Assert.Contains("Who Made This?", look);
		Assert.Contains("250 Coins", look);
		Run("click Unlocked/OK", "back");
		Assert.Contains("trackEvent(ShowAchievements)", Printed(() => Run("click More Stuff/Achievements")));
		Assert.Equal(250, Has(TN.CoinCount));
		// The credits' achievement pays 250 coins and raises the points to 5 of 160.
		Assert.Equal("5/160", Text("Achievements/Points"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OnlyADevelopmentBuildGivesXpAndAddsCoinsAndTokens(bool development)
	{
		Start(0, development);
		Run("click Main Menu/Options");
		// The Give XP button exists only in a development build, so the non-development case ends
		// here.
		Assert.Equal(development, GameObject.Find("Options/Reset/Give XP") != null);
		if (!development)
			return;
		Run("click Options/Reset/Give XP");
		Assert.Equal("Rank Up", Top);
		// Give XP jumps straight to Rank Up. After Collect, the Add buttons give at least 10000
		// coins and a token.
		Run("click Rank Up/Collect", "click Options/Reset/Add Coins", "click Options/Reset/Add Token");
		Assert.Equal(1, scene.Ranks.Rank);
		Assert.True(Has(TN.CoinCount) >= 10000);
		Assert.True(Has(TN.TokenCount) >= 1);
	}
}
