/*
 * A store list entry for a perk. Selecting it points the shared powerup parameters panel and
 * upgrade button at this entry's stat, and the lock and sale banner follow whether the stat is
 * owned. Stat callbacks only mark the item dirty; Update then redoes the lock check and, if this
 * entry is selected, refreshes the panel and button.
 */
using UnityEngine;

public class PerkSelectItem : SaleSelectItem
{
	public PowerupParameters powerUpParameters;
	public TransactionalNames stat;
	public UpgradeButton upgradeButton;
	
	bool selected = false;
	
	
	/// <summary>
	/// Left empty, so the base selection step changes nothing for this item.
	/// </summary>
	protected override void ApplySelection()
	{
		return;
	}

	protected override void ClearSelection()
	{
		selected = false;
	}

	protected override void Selected()
	{
		base.Selected();
		
		powerUpParameters.stat = stat;
		powerUpParameters.Refresh();
		
		upgradeButton.stat = stat;
		upgradeButton.locked = lockFlag;
		// The upgrade button is shown or hidden according to what SetupButton returns.
		bool onFlag = upgradeButton.SetupButton();
		Utils.SetActiveRecursively(upgradeButton.gameObject, onFlag);
		selected = true;
		
		CheckLock();
	}

	override public void OnEnable()
	{
		base.OnEnable();
		selected = false;
		Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
		Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);
	}

    void OnDisable()
    {
        Statistics.GetInstance().UnregisterUpdateCallback(NotifyStatsChanged);
        Statistics.GetInstance().UnregisterChangedCallback(NotifyStatsChanged);
    }

    private void CheckLock()
	{
		// Any count above zero counts as owned, so the lock hides and the sale banner follows the
		// store's sale flag. At zero the lock shows and the banner is left as it was.
		if (Statistics.GetInstance().GetTransactional(stat) > 0)
		{
			Utils.SetActiveRecursively(lockObject, false);
			if (StoreManager.GetInstance().GetOnSale(stat))
				ShowSaleBanner();
			else
				HideSaleBanner();
		}
		else
		{
			Utils.SetActiveRecursively(lockObject, true);
		}
	}
	
	private void NotifyStatsChanged()
	{
		dirty = true;
	}
	
	override public void Update()
	{
		// The flag is read before base.Update runs, so a change pending at the start of the frame
		// is acted on whatever the base does with the flag.
		bool wasDirty = dirty;

		base.Update();
		
		if (wasDirty)
		{
			CheckLock();
			if (selected)
			{
				powerUpParameters.Refresh();
				bool onFlag = upgradeButton.SetupButton();
				Utils.SetActiveRecursively(upgradeButton.gameObject, onFlag);
			}
		}
	}
}
