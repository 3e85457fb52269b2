// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class PurchaseManager : MonoBehaviour { public enum PurchaseSKU { Invalid, FreezeDropSku1 } public static PurchaseManager GetInstance() { return null; }
  public bool GetItemOnSale(PurchaseSKU s) { return false; } public string GetPercentOffString(PurchaseSKU s) { return null; } public int GetAmountGained(PurchaseSKU s) { return 0; } public bool GetItemPurchased(PurchaseSKU s) { return false; }
  public bool GetItemAvailable(PurchaseSKU s) { return false; } public string GetPurchaseCost(PurchaseSKU s) { return null; } public void RequestPurchase(PurchaseSKU s) {} }
