/*
 * Counts how many store items the player can afford with their current coins and shows that count
 * on a badge, hiding the badge when the count is zero. UpdateNotification is a coroutine started
 * from OnEnable and, when updateOnStatChange is set, again from Statistics update and change
 * callbacks. The updateInProgress flag keeps those callbacks from starting a second run while one
 * is active. Which items are counted depends on storeNotificationType, and the rules differ by
 * item kind.
 */
using UnityEngine;
using System.Collections;

public class StoreNotification : MonoBehaviour {
	
	/// <summary>
	/// Selects which store items the badge counts. The value all covers powerups, perks, inventory,
	/// malware and special offers together.
	/// </summary>
	public enum storeType
	{
		all,
		perks,
		inventory,
		powerups,
		malwear,
		specialOffers
	}
	
	

	public storeType storeNotificationType;
	public UILabel buyNotificationText;
	public GameObject buyNotification;
	public bool updateOnStatChange;
	
	
	/// <summary>
	/// Last computed count. It is reset to 0 partway through a run and then rebuilt, so reading it
	/// mid-run can return a partial total.
	/// </summary>
	private int numThingsCanBuy;
	
	/// <summary>
	/// Set for the whole run of UpdateNotification so NotifyStatsChanged does not start an
	/// overlapping run.
	/// </summary>
	private bool updateInProgress;
	
	public int NumThingsCanBuy()
	{
		return numThingsCanBuy;
	}
	
	/// <summary>
	/// Hides the badge first and yields a frame before reading the store and statistics. It then
	/// yields once more before counting, so the result appears no earlier than two frames after the
	/// call.
	/// </summary>
	IEnumerator UpdateNotification() {
		updateInProgress = true;
		Utils.SetActiveRecursively(buyNotification, false);
		yield return null;
		
		StoreManager storeManager = StoreManager.GetInstance();
		long coinsHave = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
		numThingsCanBuy = 0;
		
		yield return null;
		
		for (int i = 0; i < storeManager.storeItems.Length; i++) {
			if (storeNotificationType == storeType.all)
			{
				if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StorePowerup || storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StorePerk)
				{
					// Powerups and perks look up cost by item index. A cost of -1 is never
					// counted, even when coinsHave is large.
					if (coinsHave >= storeManager.GetCoinCost(i) && storeManager.GetCoinCost(i) != -1)
					{
						numThingsCanBuy++;
					}
				}
					// for inventory objects
				else if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StoreInventory && Statistics.GetInstance().GetTransactional(storeManager.storeItems[i].filterBasedOnIfInventory) >= 1)
				{
					// Each cost tier of an owned inventory item is counted separately. For
					// example, costs {100, 250, 500} with 300 coins add 2.
					for (int j = 0; j < storeManager.storeItems[i].itemCosts.Length; j++)
					{
						if (coinsHave >= storeManager.storeItems[i].itemCosts[j])
						{
							numThingsCanBuy++;
						}
					}
				}
				// malware that doesn't get filtered out
				else if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StoreMalwear && !storeManager.storeItems[i].filterOutMalware)
				{
					// Malware and special offers look up cost by itemStat. They count only when
					// the stat is 0, meaning not yet owned, and the cost is above 0, so free or
					// owned items never add to the badge.
					if (coinsHave >= storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) && Statistics.GetInstance().GetTransactional(storeManager.storeItems[i].itemStat) == 0 && storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) > 0)
					{
						numThingsCanBuy++;
					}
				}
				else if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StoreSpecialOffers)
				{
					if (coinsHave >= storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) && Statistics.GetInstance().GetTransactional(storeManager.storeItems[i].itemStat) == 0 && storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) > 0)
					{
						numThingsCanBuy++;
					}
				}
			}
			else if (storeNotificationType == storeType.inventory)
			{
				if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StoreInventory && Statistics.GetInstance().GetTransactional(storeManager.storeItems[i].filterBasedOnIfInventory) >= 1)
				{
					for (int j = 0; j < storeManager.storeItems[i].itemCosts.Length; j++)
					{
						if (coinsHave >= storeManager.storeItems[i].itemCosts[j])
						{
							numThingsCanBuy++;
						}
					}
				}
			}
			else if (storeNotificationType == storeType.powerups)
			{
				if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StorePowerup)
				{
					if (coinsHave >= storeManager.GetCoinCost(i) && storeManager.GetCoinCost(i) != -1)
					{
						numThingsCanBuy++;
					}
				}
			}
			else if (storeNotificationType == storeType.perks)
			{
				if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StorePerk)
				{
					if (coinsHave >= storeManager.GetCoinCost(i) && storeManager.GetCoinCost(i) != -1)
					{
						numThingsCanBuy++;
					}
				}
			}
			else if (storeNotificationType == storeType.malwear && !storeManager.storeItems[i].filterOutMalware)
			{
				if (storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StoreMalwear)
				{
					if (coinsHave >= storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) && Statistics.GetInstance().GetTransactional(storeManager.storeItems[i].itemStat) == 0 && storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) > 0)
					{
						numThingsCanBuy++;
					}
				}
			}
			else if (storeNotificationType == storeType.specialOffers && storeManager.storeItems[i].itemType == StoreManager.StoreItemTypes.StoreSpecialOffers)
			{
				if (coinsHave >= storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) && Statistics.GetInstance().GetTransactional(storeManager.storeItems[i].itemStat) == 0 && storeManager.GetCoinCost(storeManager.storeItems[i].itemStat) > 0)
				{
					numThingsCanBuy++;
				}
			}
			
			
		}

		// A zero count leaves the badge hidden. Otherwise the label shows the number.
		if (numThingsCanBuy > 0) {
			Utils.SetActiveRecursively(buyNotification, true);
			buyNotificationText.text = numThingsCanBuy.ToString();
		} else {
			Utils.SetActiveRecursively(buyNotification, false);
		}
		
		updateInProgress = false;
	}
	
	/// <summary>
	/// Always recounts on enable, whether or not updateOnStatChange is set. Both callbacks are
	/// registered, so either kind of stats notification triggers a recount.
	/// </summary>
	void OnEnable() {
		StartCoroutine(UpdateNotification());
		if (updateOnStatChange) {
			Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
			Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);
		}
	}
	
	/// <summary>
	/// Unregisters the same two callbacks that OnEnable registered, under the same flag.
	/// </summary>
	void OnDisable() {
		if (updateOnStatChange) {
			Statistics.GetInstance().UnregisterUpdateCallback(NotifyStatsChanged);
			Statistics.GetInstance().UnregisterChangedCallback(NotifyStatsChanged);
		}
	}
	
	/// <summary>
	/// A change that arrives during a run is dropped rather than queued. It is picked up only on
	/// the next notification.
	/// </summary>
	void NotifyStatsChanged() {
		if (!updateInProgress)
		{
			StartCoroutine(UpdateNotification());
		}
	}
}
