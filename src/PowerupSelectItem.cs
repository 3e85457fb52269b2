/*
 * A selectable powerup in a store list that, when chosen, loads its own stats into a shared
 * PowerupParameters panel and shared upgrade and inventory buttons, then refreshes them. Stats
 * callbacks registered in OnEnable only mark the item dirty; Update then rechecks the lock look
 * and, if this item is still selected, repeats the whole selection so the shared panel shows
 * current data.
 */
using UnityEngine;

public class PowerupSelectItem : SaleSelectItem
{

	public PowerupParameters powerUpParameters;
	public TransactionalNames stat;
	public TransactionalNames inventoryStat;
	public TransactionalNames boughtEarlyStat;
	
	public UpgradeButton upgradeButton;
	public BuyInventoryButton buyInv1;
	public BuyInventoryButton buyInv2;
	public BuyInventoryButton buyInv3;
		
	public GameObject RequirementsRoot;
	public GameObject InventoryRoot;
	
	/// <summary>
	/// True from Selected until ClearSelection or the next enable.
	/// </summary>
	bool selected;


	protected override void ClearSelection()
	{
		powerUpParameters.inventoryAmount.enabled = false;
		selected = false;
	}


	protected override void Selected ()
	{
		base.Selected ();
		
		// Assigned before Refresh and SetupButton, which read these fields.
		powerUpParameters.stat = stat;
		powerUpParameters.inventoryStat = inventoryStat;
		powerUpParameters.inventoryAmount.enabled = true;
		powerUpParameters.Refresh();
		
		upgradeButton.stat = stat;
		upgradeButton.locked = lockFlag;
		upgradeButton.boughtEarlyStat = boughtEarlyStat;
		// The upgrade button is shown only when its SetupButton returns true.
		Utils.SetActiveRecursively(upgradeButton.gameObject, upgradeButton.SetupButton());
		
		buyInv1.upgradeStat = stat;
		buyInv1.stat = inventoryStat;
		
		buyInv2.upgradeStat = stat;
		buyInv2.stat = inventoryStat;
		
		buyInv3.upgradeStat = stat;
		buyInv3.stat = inventoryStat;
		
		// Example: a count of 0 shows the unlock requirements and hides the inventory buttons; any
		// other count does the reverse.
		if (Statistics.GetInstance().GetTransactional(stat) == 0)
		{
			Utils.SetActiveRecursively(RequirementsRoot, true);
			Utils.SetActiveRecursively(InventoryRoot, false); 
		}
		else
		{
			Utils.SetActiveRecursively(RequirementsRoot, false);
			Utils.SetActiveRecursively(InventoryRoot, true);  
		}
		
		buyInv1.SetupButton();
		buyInv2.SetupButton();
		buyInv3.SetupButton();
		
		selected = true;
		
		CheckLock();
	}

	private void CheckLock()
	{	
		if (Statistics.GetInstance().GetTransactional(stat) > 0)
		{
			if (lockObject != null)
			{
				Utils.SetActiveRecursively (lockObject, false);
			}
			if (selectedAnimation != null)
			{
				Utils.SetActiveRecursively (selectedAnimation.gameObject, true);
			}
			if (StoreManager.GetInstance().GetOnSale(stat) || StoreManager.GetInstance().GetOnSale(inventoryStat))
			{
				ShowSaleBanner();
			}
			else
			{
				HideSaleBanner();
			}
		}
		else
		{
			if (lockObject != null)
			{
				Utils.SetActiveRecursively (lockObject, true);
			}
			if (selectedAnimation != null)
			{
				Utils.SetActiveRecursively (selectedAnimation.gameObject, false);
			}
		}

	}

	#region MonoBehaviors
	public override void OnEnable()
	{
		base.OnEnable ();
		selected = false;
		Statistics.GetInstance().RegisterUpdateCallback(new Statistics.StatsUpdatedCallback(this.NotifyStatsChanged));
		Statistics.GetInstance().RegisterChangedCallback(new Statistics.StatsChangedCallback(this.NotifyStatsChanged));	
	}
	
	private void OnDisable()
	{
		Statistics.GetInstance().UnregisterUpdateCallback(new Statistics.StatsUpdatedCallback(this.NotifyStatsChanged));
		Statistics.GetInstance().UnregisterChangedCallback(new Statistics.StatsChangedCallback(this.NotifyStatsChanged));	
	}

	private void NotifyStatsChanged()
	{
		dirty = true;
	}

	public override void Update()
	{
		// Captured before base.Update so the check uses the flag as it stood at frame start,
		// whatever base.Update does to it.
		bool wasDirty = dirty;
		
		base.Update();
		
		if (wasDirty)
		{
			CheckLock();
			if (selected)
			{
				Selected();
			}
		}
	}
	#endregion
}
