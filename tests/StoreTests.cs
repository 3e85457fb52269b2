/*
 * Tests of the store and menu UI, each starting from a world the constructor builds. That world
 * holds statistics, click focus, the store manager, a disabled flow controller with its transition
 * covers, the main and store menus, and a confirmation dialog, with the main menu already pushed
 * and settled. Helpers make inactive menus, child UI components, store rows, and buttons whose
 * roots are activated and stepped one frame so their setup runs before they are read. Purchases go
 * through the game's own buttons via Click, stats are seeded with Give and read with Has, and
 * Settle waits one second of frames after menu changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using T = TransactionalNames;
using Kind = StoreManager.StoreItemTypes;

/// <summary>
/// Notes the selection messages a scrolling list sends to one of its entries.
/// </summary>
public class SelectionLog : MonoBehaviour
{
	/// <summary>
	/// Grows by one letter per message, S for Selected and D for Deselected, so a test can compare
	/// a whole sequence such as "SDS".
	/// </summary>
	public string log = "";
	void Selected() { log += "S"; }
	void Deselected() { log += "D"; }
}

/// <summary>
/// The store, the menu stack, the confirmation dialog, notifications and the scrolling
/// lists, driven through the game's own buttons.
/// </summary>
public class StoreTests : EngineTest
{
	/// <summary>
	/// xUnit creates a new instance for each test, so each test gets its own world and its own
	/// copies of these objects.
	/// </summary>
	readonly GameObject world;
	readonly GameFlowController flow;
	readonly StoreManager store;
	readonly ConfirmationDialog dialog;

	public StoreTests()
	{
		world = new GameObject("World");
		new GameObject("Network Monitor").AddComponent<BackendInterface>();
		world.AddComponent<Statistics>();
		world.AddComponent<ClickFocusManager>();
		store = world.AddComponent<StoreManager>();
		flow = world.AddComponent<GameFlowController>();
		// Its Start builds the game world, which these tests leave out.
		flow.enabled = false;
		flow.transitionController = world.AddComponent<TransitionController>();
		flow.transitionController.fadeCover = world.AddComponent<UISprite>();
		flow.transitionController.irisCover = new GameObject("Iris").transform;
		flow.backgroundUI = new GameObject("Background");
		// The menus and the dialog root start inactive via Menu, so a push is what shows them.
		flow.mainMenuUI = Menu("Main");
		flow.storeUI = Menu("Store");
		dialog = world.AddComponent<ConfirmationDialog>();
		dialog.dialog = Menu("Dialog");
		dialog.messageLabel = Ui<UILabel>(dialog.dialog);
		dialog.acceptLabel = Ui<UILabel>(dialog.dialog);
		dialog.cancelLabel = Ui<UILabel>(dialog.dialog);
		// The cancel button is the cancel label's own object, so hiding the button also hides that
		// label.
		dialog.cancelButton = dialog.cancelLabel.gameObject;
		// Pushing and settling here means every test starts with the main menu on the stack.
		flow.PushMenu(flow.mainMenuUI, null);
		Settle();
	}

	/// <summary>
	/// Returns a GameObject that is already inactive, so components added to it do not start until
	/// a test or a menu push activates it.
	/// </summary>
	static GameObject Menu(string name)
	{
		GameObject menu = new GameObject(name);
		menu.SetActive(false);
		return menu;
	}

	/// <summary>
	/// Adds a child named after the component type under parent and returns the component; siblings
	/// of the same type share a name.
	/// </summary>
	static C Ui<C>(GameObject parent) where C : Component
	{
		GameObject child = new GameObject(typeof(C).Name);
		child.transform.parent = parent.transform;
		return child.AddComponent<C>();
	}

	/// <summary>
	/// Builds a store row for stat with its costs in level order; the perk test, for example, pays
	/// 100 for the first level and then 200.
	/// </summary>
	static StoreManager.StoreItem Row(T stat, Kind kind, params int[] costs)
	{
		return new StoreManager.StoreItem { itemStat = stat, itemType = kind, itemCosts = costs };
	}

	static void Settle() { Engine.Run(1.0f); }

	static void Click(Component button)
	{
		// Past the click filter's delay between two buttons.
		Engine.Run(0.25f);
		button.gameObject.SendMessage("OnClick");
	}

	/// <summary>
	/// Puts a FadeSwapText under root that swaps label's text, and adds a TweenColor on the label
	/// for the fade.
	/// </summary>
	static FadeSwapText Fader(GameObject root, UILabel label)
	{
		FadeSwapText fader = Ui<FadeSwapText>(root);
		fader.label = label;
		label.gameObject.AddComponent<TweenColor>();
		return fader;
	}

	/// <summary>
	/// Builds an upgrade button for stat under an inactive root with a collider, using
	/// BombBoughtEarly as the bought-early stat. Activating the root and stepping 0.03 s lets the
	/// button set itself up before the test reads it.
	/// </summary>
	UpgradeButton Upgrader(T stat)
	{
		GameObject root = Menu("Upgrade");
		root.AddComponent<BoxCollider>();
		UpgradeButton button = root.AddComponent<UpgradeButton>();
		button.stat = stat;
		button.boughtEarlyStat = T.BombBoughtEarly;
		button.upgradeDivots = new GameObject[0];
		button.coinImage = Ui<UISprite>(root);
		button.upgradeCostText = Ui<UILabel>(root);
		button.upgradeText = Ui<UILabel>(root);
		button.upgradeDescription = Ui<UILabel>(root);
		button.fadeSwapText = Fader(root, button.upgradeCostText);
		root.SetActive(true);
		Engine.Frame(0.03f);
		return button;
	}

	[Fact]
	public void PowerupPackOnSaleIsBoughtAndShortfallLeadsThroughTheDialogToTheCoinStore()
	{
		// The pack gives 5 or 15 bombs for 80 or 200 coins, against original costs of 80 and 250,
		// so only the second pack is on sale; costIndex 1 selects that second entry.
		StoreManager.StoreItem pack = Row(T.BombCount, Kind.StoreInventory, 80, 200);
		pack.itemAmounts = new[] { 5, 15 };
		pack.originalCosts = new[] { 80, 250 };
		store.storeItems = new[] { pack };
		Give(T.BombUpgrade, 1);
		Give(T.CoinCount, 300);
		GameObject root = Menu("Pack");
		root.AddComponent<BoxCollider>();
		BuyInventoryButton buy = root.AddComponent<BuyInventoryButton>();
		buy.stat = T.BombCount;
		buy.upgradeStat = T.BombUpgrade;
		buy.costIndex = 1;
		buy.costText = Ui<UILabel>(root);
		buy.amountLabel = Ui<UILabel>(root);
		buy.fadeSwapText = Fader(root, buy.costText);
		root.SetActive(true);
		Engine.Frame(0.03f);

		// The button shows +15 and swaps between the sale price of 200 and the original 250.
		Assert.Equal("+15", buy.amountLabel.text);
		Assert.Equal("200", buy.fadeSwapText.initialText);
		Assert.Equal("250", buy.fadeSwapText.alternativeText);
		// 300 coins minus 200 leaves 100 coins and 15 bombs.
		Click(buy);
		Assert.Equal(100, Has(T.CoinCount));
		Assert.Equal(15, Has(T.BombCount));

		// On the second click, 100 coins are short of the 200 cost, so the confirmation dialog
		// opens instead. Accepting leads to the store menu with the dialog hidden and nothing
		// charged.
		Click(buy);
		Assert.True(flow.IsMenuCurrentTop(dialog.dialog));
		dialog.AcceptClicked();
		Settle();
		Assert.True(flow.IsMenuCurrentTop(flow.storeUI));
		Assert.False(dialog.dialog.activeSelf);
		Assert.Equal(100, Has(T.CoinCount));
		Assert.Equal(15, Has(T.BombCount));
	}

	[Fact]
	public void PerkIsUpgradedLevelByLevelUntilItsLastCost()
	{
		// The prefab carries three level descriptions, while the row has only two costs, 100 and
		// then 200.
		GameObject perk = Engine.CreatePrefab("Chain Booster");
		perk.AddComponent<PowerupLevelDescriptions>().levelUpDescriptions = new[] { "All", "One", "Two" };
		StoreManager.StoreItem row = Row(T.ChainBoosterPerk, Kind.StorePerk, 100, 200);
		row.powerup = perk;
		store.storeItems = new[] { row };
		Give(T.CoinCount, 1000);
		UpgradeButton upgrade = Upgrader(T.ChainBoosterPerk);

		// SetupButton returns true while there is a next level to buy, and the cost label shows
		// that level's price.
		Assert.True(upgrade.SetupButton());
		Assert.Equal("100", upgrade.upgradeCostText.text);
		Click(upgrade);
		Assert.True(upgrade.SetupButton());
		Assert.Equal("200", upgrade.upgradeCostText.text);
		Click(upgrade);
		// Two clicks reach level 2 for 300 of the 1000 coins, and the transaction log records the
		// last step as value 2 with a change of 1.
		Assert.Equal(2, store.GetUpgradeLevel(T.ChainBoosterPerk));
		Assert.Equal(700, Has(T.CoinCount));
		Assert.Contains("{\"stat\":\"ChainBoosterPerk\",\"value\":2,\"change\":1,", Statistics.GetInstance().SerializeTransactions());
		// There is no third cost, so the button reports false and hides its coin image.
		Assert.False(upgrade.SetupButton());
		Assert.False(upgrade.coinImage.enabled);
	}

	/// <summary>
	/// Each case gives the starting level, the coins left of 1000, the level after the click, and
	/// the BombBoughtEarly count.
	/// </summary>
	[Theory]
	[InlineData(T.ChainBoosterPerk, 2, 1000, 2, 0)]	// at its last level
	[InlineData(T.NukeUpgrade, 0, 1000, 0, 0)]		// not sold
	[InlineData(T.BombUpgrade, 0, 900, 0, 1)]		// a locked power-up is bought early; the unlock raises its level
	public void UpgradeClickCharges(T stat, int level, int coins, int newLevel, int boughtEarly)
	{
		// Both rows are present in every case; NukeUpgrade has no row, so clicking it charges
		// nothing.
		store.storeItems = new[] { Row(T.ChainBoosterPerk, Kind.StorePerk, 100, 200), Row(T.BombUpgrade, Kind.StorePowerup, 100, 300) };
		Give(T.CoinCount, 1000);
		Give(stat, level);
		Click(Upgrader(stat));
		Assert.Equal(coins, Has(T.CoinCount));
		Assert.Equal(newLevel, Has(stat));
		Assert.Equal(boughtEarly, Has(T.BombBoughtEarly));
	}

	// The store's one details panel fills a divot per level of the item shown (its tween plays
	// back to red) and empties the rest (on to white) when a lower item follows a higher one.
	[Fact]
	public void DetailsPanelShowsTheLevelOfEachItemInTurn()
	{
		// The panel is driven here without any store rows, using only the levels: 3 for the chain
		// booster and 1 for the bomb.
		store.storeItems = new StoreManager.StoreItem[0];
		Give(T.ChainBoosterPerk, 3);
		Give(T.BombUpgrade, 1);
		PowerupParameters panel = Menu("Details").AddComponent<PowerupParameters>();
		panel.iconSpriteName = string.Empty;
		panel.upgradeDivots = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Each divot's sprite gets a TweenColor that starts from red.
			TweenColor tween = (panel.upgradeDivots[i] = Ui<UISprite>(world).gameObject).AddComponent<TweenColor>();
			tween.from = Color.red;
		}
		panel.stat = T.ChainBoosterPerk;
		panel.Refresh();
		// Settling after the first refresh lets all three divots finish filling before the bomb's
		// single level replaces them.
		Settle();
		panel.stat = T.BombUpgrade;
		panel.Refresh();
		Engine.Run(1.5f);
		Assert.Equal(new[] { Color.red, Color.white, Color.white }, panel.upgradeDivots.Select(d => d.GetComponent<UISprite>().color).ToArray());
	}

	[Fact]
	public void SpecialOfferOnSaleIsBoughtOnceWithCoins()
	{
		// The offer costs 500 against an original 1000.
		StoreManager.StoreItem offer = Row(T.ElitePackUnlocked, Kind.StoreSpecialOffers, 500);
		offer.originalCosts = new[] { 1000 };
		store.storeItems = new[] { offer };
		Give(T.CoinCount, 1200);
		GameObject root = Menu("Offer");
		BuyPurchaseItemWithCoins buy = root.AddComponent<BuyPurchaseItemWithCoins>();
		buy.stat = T.ElitePackUnlocked;
		buy.collision = root.AddComponent<BoxCollider>();
		buy.moneyAmount = Ui<UILabel>(root);
		buy.coinsImage = new GameObject("Coins");
		buy.buttonArt = new GameObject("Art");
		buy.fadeSwapText = Fader(root, buy.moneyAmount);
		root.SetActive(true);
		Engine.Frame(0.03f);

		Assert.Equal("500", buy.moneyAmount.text);
		Assert.Equal(Utils.FormatNumber(1000), buy.fadeSwapText.alternativeText);
		// The second click must not charge again: 1200 minus 500 leaves 700, and the collider ends
		// up disabled.
		Click(buy);
		Click(buy);
		Assert.Equal(1, Has(T.ElitePackUnlocked));
		Assert.Equal(700, Has(T.CoinCount));
		Assert.False(buy.collision.enabled);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OwnedPerkWearsTheSaleBannerOnlyWhileOnSale(bool onSale)
	{
		// Both cost pairs, 100 of 150 and 200 of 300, are a third below the original, which
		// GetPercentOff reports as 33%.
		StoreManager.StoreItem row = Row(T.QuickerClocksPerk, Kind.StorePerk, 100, 200);
		if (onSale)
			row.originalCosts = new[] { 150, 300 };
		store.storeItems = new[] { row };
		Give(T.QuickerClocksPerk, 1);
		GameObject root = Menu("Perk");
		PerkSelectItem item = root.AddComponent<PerkSelectItem>();
		item.stat = T.QuickerClocksPerk;
		item.ignoreLockFlag = true;
		item.lockObject = new GameObject("Lock");
		item.saleBannerPrefab = Engine.CreatePrefab("Sale");
		root.SetActive(true);
		Engine.Frame(0.03f);

		// The sale banner is instantiated as the root's only child, and only when the perk is on
		// sale.
		Assert.Equal(onSale ? 1 : 0, root.transform.GetChildCount());
		Assert.Equal(onSale, store.GetPercentOff(T.QuickerClocksPerk, 1) == "33%");
	}

	[Theory]
	[InlineData(StoreNotification.storeType.all, 4)]
	[InlineData(StoreNotification.storeType.perks, 1)]
	[InlineData(StoreNotification.storeType.inventory, 2)]
	[InlineData(StoreNotification.storeType.malwear, 1)]
	[InlineData(StoreNotification.storeType.powerups, 0)]
	public void BuyBadgeCountsWhatTheCoinsCanBuy(StoreNotification.storeType type, int count)
	{
		// With 150 coins the counts are: one perk (the chain booster at 100); two bomb packs (50
		// and 120, but not 500), with the nuke pack, filtered on an unbought NukeUpgrade, not
		// counted; and the headphones. No power-up counts (its next level costs 200) and no offer
		// counts (500), so "all" totals 4.
		StoreManager.StoreItem packs = Row(T.BombCount, Kind.StoreInventory, 50, 120, 500);
		packs.filterBasedOnIfInventory = T.BombUpgrade;
		StoreManager.StoreItem locked = Row(T.NukeCount, Kind.StoreInventory, 10);
		locked.filterBasedOnIfInventory = T.NukeUpgrade;
		// Stands for a piece given as a prize, not sold.
		StoreManager.StoreItem prize = Row(T.TwitterCoinsUsed, Kind.StoreMalwear, 100);
		prize.filterOutMalware = true;
		store.storeItems = new[] {
			Row(T.ChainBoosterPerk, Kind.StorePerk, 100),
			Row(T.PromoteSkullsPerk, Kind.StorePerk, 100),	// already at its last level
			Row(T.BombUpgrade, Kind.StorePowerup, 100, 200),	// level 1, next costs too much
			locked, packs, prize,
			Row(T.MalwearHeadphones, Kind.StoreMalwear, 100),
			Row(T.ElitePackUnlocked, Kind.StoreSpecialOffers, 500) };
		Give(T.PromoteSkullsPerk, 1);
		Give(T.BombUpgrade, 1);
		Give(T.CoinCount, 150);
		GameObject root = Menu("Badge");
		StoreNotification badge = root.AddComponent<StoreNotification>();
		badge.storeNotificationType = type;
		badge.buyNotification = new GameObject("Badge");
		badge.buyNotificationText = Ui<UILabel>(root);
		root.SetActive(true);
		Engine.Run(0.2f);

		Assert.Equal(count, badge.NumThingsCanBuy());
		Assert.Equal(count > 0, badge.buyNotification.activeSelf);
	}

	/// <summary>
	/// Adds a scroll entry under panel at local x, with a SelectionLog that records its selection
	/// messages.
	/// </summary>
	static GameObject Entry(ScrollingPanel panel, string name, float x)
	{
		GameObject entry = new GameObject(name);
		entry.transform.parent = panel.transform;
		entry.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		entry.AddComponent<ScrollingPanelContents>();
		entry.AddComponent<SelectionLog>();
		return entry;
	}

	[Fact]
	public void MenuStackPushesPopupsPopsAndReturnsToTheMainMenu()
	{
		GameObject a = Menu("A"), b = Menu("B"), popup = Menu("Popup");
		flow.PushMenu(a, null);
		Settle();
		// The popup sits over A with both active; pushing B then hides the popup, A and the main
		// menu.
		flow.PushPopupMenu(popup);
		Assert.True(flow.PopupShowing && a.activeSelf && popup.activeSelf);
		flow.PushMenu(b, null);
		Settle();
		Assert.True(flow.IsMenuCurrentTop(b));
		Assert.False(popup.activeSelf || a.activeSelf || flow.mainMenuUI.activeSelf);
		// Popping returns to A, and GoToMainMenu then leaves the main menu on top with A hidden.
		flow.PopMenu(null);
		Settle();
		Assert.True(flow.IsMenuCurrentTop(a) && a.activeSelf && !b.activeSelf);
		flow.GoToMainMenu();
		Settle();
		Assert.True(flow.IsMenuCurrentTop(flow.mainMenuUI) && flow.mainMenuUI.activeSelf && !a.activeSelf);
	}

	[Fact]
	public void DropDownsWaitForTheirNotificationLevelAndShowOneAtATimeWhilePaused()
	{
		// This first screen allows no notifications, so the queued drop-downs wait.
		flow.PushMenu(LevelScreen(GameFlowController.NotificationLevel.None), null);
		Settle();
		GameObject holder = Menu("Unlocks");
		UnlockManager unlocks = holder.AddComponent<UnlockManager>();
		unlocks.unlocks = new UnlockObject[0];
		unlocks.backend = Object.FindObjectOfType<BackendInterface>();
		unlocks.unlockAchievement = DropDown("Achievement");
		unlocks.missionCompleteNotification = DropDown("Mission");
		new GameObject("Audio Director").AddComponent<AudioDirector>().enabled = false;
		unlocks.AddMissionNotificationToQueue("Mission done", "+100");
		unlocks.AddMissionNotificationToQueue("Another", "+50");
		// The time scale is set to 0, as in a pause, while the queue is expected to run.
		Time.timeScale = 0.0f;
		holder.SetActive(true);
		Settle();
		// CanShow stays true under level None. After a DropDownOnly screen it is false while the
		// first message shows, and the second message follows one second later, matching showTime.
		Assert.True(unlocks.missionCompleteNotification.CanShow);

		flow.PushMenu(LevelScreen(GameFlowController.NotificationLevel.DropDownOnly), null);
		Settle();
		NotificationParams text = unlocks.missionCompleteNotification.GetComponent<NotificationParams>();
		Assert.False(unlocks.missionCompleteNotification.CanShow);
		Assert.Equal("Mission done", text.popUpDescription.text);
		Engine.Run(1.0f);
		Assert.Equal("Another", text.popUpDescription.text);
	}

	GameObject LevelScreen(GameFlowController.NotificationLevel level)
	{
		GameObject screen = Menu(level.ToString());
		screen.AddComponent<SetNotificationLevel>().level = level;
		return screen;
	}

	/// <summary>
	/// Builds a notification whose drop-down tween lasts 0.25 s and which stays up for 1 s, with
	/// labels for its text.
	/// </summary>
	Notification DropDown(string name)
	{
		GameObject root = new GameObject(name);
		Notification note = root.AddComponent<Notification>();
		note.dropDown = root.AddComponent<TweenPosition>();
		note.dropDown.enabled = false;
		note.dropDown.duration = 0.25f;
		note.showTime = 1.0f;
		NotificationParams text = root.AddComponent<NotificationParams>();
		text.popUpDescription = Ui<UILabel>(root);
		text.popUpDescriptionDetail = Ui<UILabel>(root);
		return note;
	}

	[Fact]
	public void DialogAnswersWhileThePauseMenuIsUpAndHidesAMissingCancel()
	{
		bool? answer = null;
		GameObject pause = Menu("Pause");
		flow.PushMenu(pause, null);
		Settle();
		Time.timeScale = 0.0f;
		// The cancel text is null, so the cancel button is hidden, and the dialog opens over the
		// pause menu without hiding it.
		dialog.Show("Buy?", "Buy", null, delegate(bool accepted) { answer = accepted; });
		Assert.True(flow.IsMenuCurrentTop(dialog.dialog) && pause.activeSelf);
		Assert.False(dialog.cancelButton.activeSelf);
		// Accept and then cancel still gives an answer of true, and the pause menu ends up on top
		// again.
		dialog.AcceptClicked();
		dialog.CancelClicked();
		Engine.Frame(0.03f);
		Assert.Equal(true, answer);
		Assert.True(flow.IsMenuCurrentTop(pause) && !dialog.dialog.activeSelf);
	}

	[Fact]
	public void BackKeyCancelsTheDialogWithoutClosingTheScreenBeneath()
	{
		bool? answer = null;
		// The dialog's button hears the key first, so the screen would see it after the dialog.
		ConfirmationDialogButton cancel = dialog.cancelButton.AddComponent<ConfirmationDialogButton>();
		cancel.action = ConfirmationDialogButton.ActionType.Cancel;
		cancel.respondToBackKey = true;
		GameObject screen = Menu("Screen");
		// GoToPreviousMenu would close the screen on the back key, yet after Escape the screen
		// must still be on top.
		screen.AddComponent<GoToPreviousMenu>().parentMenu = screen;
		flow.PushMenu(screen, null);
		Settle();
		dialog.Show("Quit?", "Yes", "No", delegate(bool accepted) { answer = accepted; });
		Engine.Frame(0.03f);

		Input.PressKey(KeyCode.Escape);
		Settle();
		Assert.Equal(false, answer);
		Assert.True(flow.IsMenuCurrentTop(screen));
	}

	[Fact]
	public void CoverFlowSelectsScrollsOnRealTimeAndClosesTheGapOfAClaimedOffer()
	{
		CoverFlowPanel panel = Ui<CoverFlowPanel>(flow.storeUI);
		panel.amount = 1000.0f;
		panel.minimumScaleAmount = 0.5f;
		// Entries sit at x 0, 200 and 400, and selecting Last moves the panel to -400.
		GameObject first = Entry(panel, "First", 0), claimed = Entry(panel, "Like Us", 200), last = Entry(panel, "Last", 400);
		claimed.AddComponent<FilterByUpgrade>().stat = T.FacebookCoinsUsed;
		claimed.AddComponent<BoxCollider>();
		PayCoinsForSocialActionButton like = claimed.AddComponent<PayCoinsForSocialActionButton>();
		like.stat = T.FacebookCoinsUsed;
		like.coinPayout = 100;
		flow.storeUI.AddComponent<StoreSelectionManager>().scrollingPanel = panel;
		flow.PushMenu(flow.storeUI, null);
		// The time scale is set to 0, so the scrolling has to move without game time.
		Time.timeScale = 0.0f;
		Settle();
		Assert.Equal("S", first.GetComponent<SelectionLog>().log);

		panel.SelectChild(last, false);
		Settle();
		Assert.Equal("SD", first.GetComponent<SelectionLog>().log);
		Assert.Equal(-400.0f, panel.transform.localPosition.x, 1);
		// The press, 220-unit drag and release take the selection from Last to Like Us.
		first.SendMessage("OnPress", true);
		first.SendMessage("OnDrag", new Vector2(220.0f, 0.0f));
		first.SendMessage("OnPress", false);
		Assert.Equal("S", claimed.GetComponent<SelectionLog>().log);

		// Paying for the like claims the offer: its entry is destroyed, 100 coins are credited,
		// Last slides into x 200, and Last is selected again.
		Click(like);
		Engine.Run(3.0f);
		Assert.True(claimed == null);
		Assert.Equal(100, Has(T.CoinCount));
		Assert.Equal(200.0f, last.transform.localPosition.x, 1);
		Assert.Equal("SDS", last.GetComponent<SelectionLog>().log);
	}

	[Fact]
	public void SelectionListStartsOnTheSavedEntryAndSteps()
	{
		// The saved value Timed picks the second mode over the default, Easy, and the list scrolls
		// to -100 to bring it into place.
		LocalStorage.Save("lastGameMode", "Timed");
		GameObject list = Menu("Modes");
		ScrollingSelectionManager manager = list.AddComponent<ScrollingSelectionManager>();
		SelectionLog[] modes = new SelectionLog[3];
		string[] names = { "Easy", "Timed", "Zen" };
		for (int i = 0; i < 3; i++)
		{
			GameObject mode = new GameObject(names[i]);
			mode.transform.parent = list.transform;
			mode.transform.localPosition = new Vector3(100 * i, 0.0f, 0.0f);
			ScrollingSelectionItem item = mode.AddComponent<ScrollingSelectionItem>();
			item.snapToMe = true;
			item.isDefault = (i == 0);
			item.savedStorageKey = "lastGameMode";
			item.savedStorageValue = names[i];
			modes[i] = mode.AddComponent<SelectionLog>();
		}
		list.SetActive(true);
		Engine.Run(1.0f);
		Assert.Equal("S", modes[1].log);
		Assert.Equal(-100.0f, list.transform.localPosition.x, 1);

		// From Timed, the two Next calls go to Zen and then stay there, and the three Previous
		// calls go back to Timed, then Easy, then stay on Easy.
		manager.Next();
		manager.Next();
		manager.Previous();
		manager.Previous();
		manager.Previous();
		Assert.Equal("SDSD", modes[1].log);
		Assert.Equal("SD", modes[2].log);
		Assert.Equal("S", modes[0].log);
	}
}
