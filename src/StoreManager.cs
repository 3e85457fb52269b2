// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class StoreManager : MonoBehaviour {
  public enum StoreItemTypes { StorePowerup, StoreInventory, StoreUpgrade, StorePerk, StoreMalwear, StoreSpecialOffers }
  public enum StoreType { Power_UP, Perk }
  [System.Serializable] public class StoreItem { public TransactionalNames itemStat; public StoreItemTypes itemType; public int[] itemCosts; public TransactionalNames filterBasedOnIfInventory; public bool filterOutMalware; }
  public StoreItem[] storeItems; public int missionSkipCost;
  public static StoreManager GetInstance() { return null; }
  public int GetCoinCost(TransactionalNames stat) { return 0; } public int GetCoinCost(int index) { return 0; }
  public int GetInventoryCost(TransactionalNames stat, int index) { return 0; } public int GetAmountToAdd(TransactionalNames stat, int index) { return 0; }
  public long GetUpgradeLevel(TransactionalNames stat) { return 0; } public int GetNumberUpgradeCosts(TransactionalNames stat) { return 0; }
  public bool GetOnSale(TransactionalNames stat) { return false; } public string GetPercentOff(TransactionalNames stat, int index) { return null; } public int GetOriginalPrice(TransactionalNames stat, int index) { return 0; }
  public GameObject GetPowerup(TransactionalNames stat) { return null; } public StoreType GetStoreType(TransactionalNames stat) { return default; }
  public long GetHighestUpgradeLevel(StoreItemTypes t) { return 0; } public int GetNumberOfMalwear() { return 0; }
}
