using UnityEngine;

/// <summary>
/// Buy button for one store purchase (set by the selected item). It shows the store price, or that
/// the item is owned or unavailable, and can be pressed only when the item can be bought.
/// </summary>
public class BuyPurchaseItem : MonoBehaviour
{
	public PurchaseManager.PurchaseSKU sku;
	public UILabel priceLabel;

	public void RefreshPurchaseState()
	{
		PurchaseManager purchaseManager = PurchaseManager.GetInstance();
		bool canBuy = false;

		if (purchaseManager.GetItemPurchased(sku))
		{
			priceLabel.text = Localization.instance.Get("Purchased");
		}
		else if (purchaseManager.GetItemAvailable(sku))
		{
			priceLabel.text = purchaseManager.GetPurchaseCost(sku);
			canBuy = true;
		}
		else
		{
			priceLabel.text = Localization.instance.Get("Unavailable");
		}

		collider.enabled = canBuy;
	}

	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(collider))
		{
			return;
		}

		// Billing answers within the request, so the state shown is already the outcome.
		PurchaseManager.GetInstance().RequestPurchase(sku);
		RefreshPurchaseState();
	}
}
