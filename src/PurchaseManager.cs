using UnityEngine;

/// <summary>
/// In-app purchases through the platform's billing. The platform answers by message to the object
/// named "PurchaseManager", which is made on first use when the scene lacks it. A purchase is
/// credited only once billing has verified it.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	/// <summary>
	/// New SKUs go at the end, with a row in each table below.
	/// </summary>
	public enum PurchaseSKU
	{
		Invalid,
		FreezeDropSku1,
		FreezeDropSku2,
		FreezeDropSku3,
		CoinPackSku1,
		CoinPackSku2,
		CoinPackSku3,
		CoinPackSku4,
		ElitePackSku,
		CoinDoublerSku,
	}

	// Billing SKU, the stat it credits and by how much, in PurchaseSKU order.
	private static readonly string[] skuNames = { null,
		"freezedrops_5", "freezedrops_15", "freezedrops_40",
		"coins_10000", "coins_25000", "coins_60000", "coins_150000",
		"elitepack", "coindoubler" };
	private static readonly TransactionalNames[] skuStats = { TransactionalNames.CoinCount,
		TransactionalNames.FreezeDropCount, TransactionalNames.FreezeDropCount, TransactionalNames.FreezeDropCount,
		TransactionalNames.CoinCount, TransactionalNames.CoinCount, TransactionalNames.CoinCount, TransactionalNames.CoinCount,
		TransactionalNames.ElitePackUnlocked, TransactionalNames.CoinDoublerUnlocked };
	private static readonly int[] skuAmounts = { 0, 5, 15, 40, 10000, 25000, 60000, 150000, 1, 1 };

	private static PurchaseManager instance;

	public static PurchaseManager GetInstance()
	{
		if (instance == null)
		{
			instance = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
		}
		return instance;
	}

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Coins and freeze drops can be bought again and again; unlocks are bought once.
	/// </summary>
	private bool Consumable(PurchaseSKU sku)
	{
		return skuStats[(int)sku] == TransactionalNames.CoinCount || skuStats[(int)sku] == TransactionalNames.FreezeDropCount;
	}

	public bool GetItemAvailable(PurchaseSKU sku)
	{
		return sku != PurchaseSKU.Invalid && ExternalInterface.Instance.IAPDataLoaded()
			&& !string.IsNullOrEmpty(ExternalInterface.Instance.IAPGetPrice(skuNames[(int)sku]));
	}

	/// <summary>
	/// The store's price string, in the player's currency.
	/// </summary>
	public string GetPurchaseCost(PurchaseSKU sku)
	{
		return ExternalInterface.Instance.IAPGetPrice(skuNames[(int)sku]);
	}

	public bool GetItemPurchased(PurchaseSKU sku)
	{
		return !Consumable(sku) && ExternalInterface.Instance.IAPGetPurchased(skuNames[(int)sku]);
	}

	public int GetAmountGained(PurchaseSKU sku)
	{
		return skuAmounts[(int)sku];
	}

	/// <summary>
	/// A sale is set by the server config: "sale_" + billing SKU, the percent off.
	/// </summary>
	private int GetPercentOff(PurchaseSKU sku)
	{
		object percent;
		Statistics.GetInstance().GetConfig().TryGetValue("sale_" + skuNames[(int)sku], out percent);
		return System.Convert.ToInt32(percent);
	}

	public bool GetItemOnSale(PurchaseSKU sku)
	{
		return GetPercentOff(sku) > 0;
	}

	public string GetPercentOffString(PurchaseSKU sku)
	{
		return string.Format(Localization.instance.Get("PercentOff"), GetPercentOff(sku));
	}

	public void RequestPurchase(PurchaseSKU sku)
	{
		ExternalInterface.Instance.IAPRequestPurchase(skuNames[(int)sku]);
	}

	//
	// Answers from billing, by billing SKU
	//

	private void OnPurchaseSucceeded(string sku)
	{
		ExternalInterface.Instance.IAPVerifyPurchase(sku);
	}

	private void OnPurchaseVerified(string sku)
	{
		int index = System.Array.IndexOf(skuNames, sku);
		Statistics.GetInstance().AddAnonymousPurchaseTransaction(skuStats[index], skuAmounts[index]);
		if (skuStats[index] == TransactionalNames.CoinCount)
		{
			Analytics.LogEventWithValue(Analytics.Event.BoughtCoins, skuAmounts[index]);
		}
	}

	private void OnPurchaseFailed(string sku)
	{
		Logger.Log("Purchase of " + sku + " failed");
	}
}
