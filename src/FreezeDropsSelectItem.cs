/*
 * Acts as a sale-list item for one purchasable SKU. On enable it shows the sale banner only if the
 * SKU is on sale and not yet bought, and hides its buy button unless it was already selected.
 * Selecting it points the shared purchase item at this SKU and refreshes it, shows the buy button,
 * and fills the title with the gained amount in a color tag.
 */
using UnityEngine;
using System.Collections;

public class FreezeDropsSelectItem : SaleSelectItem {

	public PurchaseManager.PurchaseSKU sku;
	public BuyPurchaseItem purchaseItem;
	public GameObject myBuyButton;

	private bool currentlySelected = false;

	public override void OnEnable() {
		base.OnEnable();
		currentlySelected = false;
		StartCoroutine(PostEnableSetup());
	}

	private IEnumerator PostEnableSetup() {
		// Waits one frame, so a selection made before the next frame is not undone by hiding the
		// button.
		yield return null;
		if(!currentlySelected) {
			Utils.SetActiveRecursively(this.myBuyButton, false);
		}

		if(!PurchaseManager.GetInstance().GetItemPurchased(this.sku) && PurchaseManager.GetInstance().GetItemOnSale(this.sku)) {
			ShowSaleBanner();
		} else {
			HideSaleBanner();
		}


	}
	

	protected override void ClearSelection() {
		Utils.SetActiveRecursively(this.myBuyButton, false);
		currentlySelected = false;
	}

	protected override void Selected() {
		base.Selected();
		Utils.SetActiveRecursively(this.myBuyButton, true);
		
		purchaseItem.sku = this.sku;
		purchaseItem.RefreshPurchaseState();

		descriptionLabel.text = Localization.instance.Get(this.description);
		
		long amountGained = PurchaseManager.GetInstance().GetAmountGained(this.sku);
		
		Color32 amountColor = new Color32(60, 175, 225, 255);
		string amountColorCode = string.Format("{0:X2}{1:X2}{2:X2}", amountColor.r, amountColor.g, amountColor.b);
		string amountString = Utils.FormatNumber(amountGained);
		string coloredAmount = "["+amountColorCode+"]"+amountString+"[-]";

		titleLabel.text = string.Format(Localization.instance.Get(this.title), coloredAmount);

		currentlySelected = true;
	}


}
