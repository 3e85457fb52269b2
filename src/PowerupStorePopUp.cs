/*
 * A pop-up for one powerup or upgrade: SetUp copies the stats, icon and flags into its
 * PowerupParameters, upgrade button and, for powerups, the inventory buttons. Enabling it or any
 * stats notification sets a flag, and the next Update runs Initialize once, switching between the
 * inventory and unlock-requirement sections, refreshing the parameters and showing the upgrade
 * button if its setup allows.
 */
using UnityEngine;

public class PowerupStorePopUp : MonoBehaviour
{
	public GameObject inventoryRoot;
	public GameObject upgradeRoot;
	public GameObject unlockReqRoot;
	
	public PowerupParameters powerupParams;
	
	/// <summary>
	/// Set by OnEnable and stats callbacks and cleared after Initialize, so several notifications
	/// in one frame cause one Initialize.
	/// </summary>
	bool reinitNow = false;
	
	bool isPowerup = false;
	
	public UpgradeButton upgradeButton;
	public BuyInventoryButton[] inventoryButtons;
		
	TransactionalNames upgradeStat;
	TransactionalNames inventoryStat;
	
	
	public void SetUp(bool isPowerupStat, TransactionalNames upgrStat, TransactionalNames invStat, string iconName, TransactionalNames earlyUnl, BooleanStore.BooleanName unlockedBool)
	{
		isPowerup = isPowerupStat;
		upgradeStat = upgrStat;
		inventoryStat = invStat;
		if (isPowerup)
		{
			// Inventory buttons are rebound only for powerups; otherwise they keep their earlier
			// stats.
			for (int i = 0; i < inventoryButtons.Length; i++)
			{
				inventoryButtons[i].stat = inventoryStat;
				inventoryButtons[i].upgradeStat = upgradeStat;
			}
		}
		upgradeButton.stat = upgradeStat;
		upgradeButton.boughtEarlyStat = earlyUnl;
		upgradeButton.locked = unlockedBool;
		
		powerupParams.stat = upgradeStat;
		powerupParams.inventoryStat = inventoryStat;
		powerupParams.hasInventory = isPowerup;
		powerupParams.iconSpriteName = iconName;
		Logger.Log (powerupParams.stat + " stat");
	}
	
	#region MonoBehaviors
	private void OnEnable ()
	{
		ScheduleReinit();
		Statistics.GetInstance().RegisterUpdateCallback(new Statistics.StatsUpdatedCallback(this.ScheduleReinit));
		Statistics.GetInstance().RegisterChangedCallback(new Statistics.StatsChangedCallback(this.ScheduleReinit));
	}
	
	public void OnDisable()
	{	
		Statistics.GetInstance().UnregisterUpdateCallback(new Statistics.StatsUpdatedCallback(this.ScheduleReinit));
		Statistics.GetInstance().UnregisterChangedCallback(new Statistics.StatsChangedCallback(this.ScheduleReinit));
	}
	
	private void ScheduleReinit()
	{
		reinitNow = true;
	}
	
	private void Update()
	{
		if (reinitNow)
		{
			Initialize ();
			reinitNow = false;
		}
	}
	
	public void Initialize()
	{
		if (isPowerup)
		{
			long upgradeLevel = StoreManager.GetInstance().GetUpgradeLevel(upgradeStat);
			// A level below zero matches neither branch and leaves both sections as they were.
			if (upgradeLevel == 0)
			{
				Utils.SetActiveRecursively(inventoryRoot, false);
				Utils.SetActiveRecursively(unlockReqRoot, true);
			}
			else if (upgradeLevel > 0)
			{			
				Utils.SetActiveRecursively(inventoryRoot, true);
				Utils.SetActiveRecursively(unlockReqRoot, false);
				
				for (int i = 0; i < inventoryButtons.Length; i++)
				{
					inventoryButtons[i].SetupButton();
				}
			}
		}
		
		powerupParams.Refresh();
	
		Utils.SetActiveRecursively(upgradeButton.gameObject, upgradeButton.SetupButton());
	}
	#endregion
}
