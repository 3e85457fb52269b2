using UnityEngine;

/// <summary>
/// Singleton holding the store table: what each stat costs in coins, level by level or pack by
/// pack, which items are on sale and the power-up each upgrade belongs to. Levels are the stats
/// themselves, so an item at level 2 next costs itemCosts[2].
/// </summary>
public class StoreManager : MonoBehaviour
{
	public enum StoreItemTypes
	{
		StorePowerup,
		StoreInventory,
		StoreUpgrade,
		StorePerk,
		StoreMalwear,
		StoreSpecialOffers
	}
	
	public enum StoreType
	{
		Power_UP,
		Perk
	}
	
	[System.Serializable]
	public class StoreItem
	{
		public TransactionalNames itemStat;
		public StoreItemTypes itemType;
		
		// Cost of each level (upgrades, perks, one-off items) or of each pack (inventory).
		public int[] itemCosts;
		
		// Inventory only: how many each pack adds, by the same index as itemCosts.
		public int[] itemAmounts = new int[0];
		
		// Prices before the sale, by the same index; empty when the item is not on sale.
		public int[] originalCosts = new int[0];
		
		// Inventory only: the stat that must be at least 1 before packs count for the buy badge.
		public TransactionalNames filterBasedOnIfInventory;
		
		// Malwear that is not sold for coins, left out of the buy badge.
		public bool filterOutMalware;
		
		// Carries the PowerupLevelDescriptions of an upgrade or perk.
		public GameObject powerup;
	}
	
	public StoreItem[] storeItems;
	public int missionSkipCost;
	
	private static StoreManager instance = null;
	
	public static StoreManager GetInstance()
	{
		return instance;
	}
	
	private void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
		instance = this;
	}
	
	/// <summary>
	/// The first row for the stat, or null when the store does not sell it.
	/// </summary>
	private StoreItem FindItem(TransactionalNames stat)
	{
		for (int i = 0; i < storeItems.Length; i++)
		{
			if (storeItems[i].itemStat == stat)
				return storeItems[i];
		}
		return null;
	}
	
	/// <summary>
	/// Coins for the next level, or -1 when the item is not sold or is at its last level.
	/// </summary>
	public int GetCoinCost(TransactionalNames stat)
	{
		StoreItem item = FindItem(stat);
		if (item == null)
			return -1;
		
		long level = GetUpgradeLevel(stat);
		return (level < item.itemCosts.Length) ? item.itemCosts[level] : -1;
	}
	
	public int GetCoinCost(int index)
	{
		return GetCoinCost(storeItems[index].itemStat);
	}
	
	public int GetInventoryCost(TransactionalNames stat, int index)
	{
		return FindItem(stat).itemCosts[index];
	}
	
	public int GetAmountToAdd(TransactionalNames stat, int index)
	{
		return FindItem(stat).itemAmounts[index];
	}
	
	public long GetUpgradeLevel(TransactionalNames stat)
	{
		return Statistics.GetInstance().GetTransactional(stat);
	}
	
	public int GetNumberUpgradeCosts(TransactionalNames stat)
	{
		return FindItem(stat).itemCosts.Length;
	}
	
	public bool GetOnSale(TransactionalNames stat)
	{
		StoreItem item = FindItem(stat);
		return (item != null) && (item.originalCosts.Length > 0);
	}
	
	/// <summary>
	/// "25%" for an index whose price is below its original price; empty otherwise.
	/// </summary>
	public string GetPercentOff(TransactionalNames stat, int index)
	{
		StoreItem item = FindItem(stat);
		int original = GetOriginalPrice(stat, index);
		if (original <= 0 || index >= item.itemCosts.Length)
			return string.Empty;
		
		int percent = (original - item.itemCosts[index]) * 100 / original;
		return (percent > 0) ? percent + "%" : string.Empty;
	}
	
	/// <summary>
	/// The price before the sale, or 0 when the index has none.
	/// </summary>
	public int GetOriginalPrice(TransactionalNames stat, int index)
	{
		StoreItem item = FindItem(stat);
		return (item != null && index < item.originalCosts.Length) ? item.originalCosts[index] : 0;
	}
	
	public GameObject GetPowerup(TransactionalNames stat)
	{
		StoreItem item = FindItem(stat);
		return (item != null) ? item.powerup : null;
	}
	
	/// <summary>
	/// Power-ups are unlocked by progress (or bought early), everything else is bought outright.
	/// </summary>
	public StoreType GetStoreType(TransactionalNames stat)
	{
		StoreItem item = FindItem(stat);
		return (item != null && item.itemType == StoreItemTypes.StorePowerup) ? StoreType.Power_UP : StoreType.Perk;
	}
	
	/// <summary>
	/// The highest level among the rows of that type; StoreUpgrade asks for the power-ups'
	/// upgrades.
	/// </summary>
	public long GetHighestUpgradeLevel(StoreItemTypes type)
	{
		long highest = 0;
		for (int i = 0; i < storeItems.Length; i++)
		{
			StoreItemTypes itemType = storeItems[i].itemType;
			long level = GetUpgradeLevel(storeItems[i].itemStat);
			if ((itemType == type || (type == StoreItemTypes.StoreUpgrade && itemType == StoreItemTypes.StorePowerup)) && level > highest)
				highest = level;
		}
		return highest;
	}
	
	/// <summary>
	/// Malwear owned, counting the pieces that are not sold as well.
	/// </summary>
	public int GetNumberOfMalwear()
	{
		int total = 0;
		for (int i = 0; i < storeItems.Length; i++)
		{
			if (storeItems[i].itemType == StoreItemTypes.StoreMalwear && GetUpgradeLevel(storeItems[i].itemStat) > 0)
				total++;
		}
		return total;
	}
}
