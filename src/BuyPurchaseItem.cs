// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class BuyPurchaseItem : MonoBehaviour { public PurchaseManager.PurchaseSKU sku; public void RefreshPurchaseState() {} }
