/*
 * A sale list entry for a store purchase SKU. While selected it shows its buy button and points
 * the shared purchaseItem at its SKU, and it shows the sale banner only for unpurchased SKUs that
 * are on sale.
 */
using UnityEngine;
using System.Collections;

public class SpecialOfferSelectItem : SaleSelectItem
{
    public BuyPurchaseItem purchaseItem;
    public PurchaseManager.PurchaseSKU sku;
    public GameObject myBuyButton;
    
    private bool currentlySelected;
    
    public override void OnEnable()
    {
        base.OnEnable();
        currentlySelected = false;
        StartCoroutine(PostEnableSetup());
    }

    private IEnumerator PostEnableSetup()
    {
        // Waiting one frame lets a selection made in the same frame mark the entry current, so its
        // buy button is not hidden.
        yield return null;
        if(!currentlySelected)
        {
            Utils.SetActiveRecursively(myBuyButton, false);
        }

        if(!PurchaseManager.GetInstance().GetItemPurchased(sku) &&
            PurchaseManager.GetInstance().GetItemOnSale(sku))
        {
            ShowSaleBanner();
        }
        else
        {
            HideSaleBanner();
        }
    }
    
    protected override void ClearSelection()
    {
        Utils.SetActiveRecursively(myBuyButton, false);
        currentlySelected = false;
    }

    protected override void Selected()
    {
        base.Selected();
        
        Utils.SetActiveRecursively(myBuyButton, true);
        purchaseItem.sku = sku;
        purchaseItem.RefreshPurchaseState();

        if(PurchaseManager.GetInstance().GetItemPurchased(sku))
        {
            // The selection animation runs only for an already purchased SKU, which also hides the
            // sale banner.
            if (selectedAnimation)
            {
                selectedAnimation.enabled = true;
            }

            HideSaleBanner();
        }
        else
        {
            if (selectedAnimation)
            {
                selectedAnimation.enabled = false;
            }
        }

        currentlySelected = true;
    }
}
