/*
 * A coin-priced sale entry for a store stat. When selected it shows its buy button and hands stat
 * to the shared purchaseItem. After each enable it shows the sale banner only if the stat is on
 * sale and its upgrade level is still 0.
 */
using UnityEngine;
using System.Collections;

public class SpecialOfferWithCoinsSelectItem : SaleSelectItem
{
    public BuyPurchaseItemWithCoins purchaseItem;
    public TransactionalNames stat;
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
        // Deferred one frame so that a selection made in the enabling frame keeps the buy button
        // visible.
        yield return null;
        
        if(!currentlySelected)
        {
            Utils.SetActiveRecursively(myBuyButton, false);
        }

        if(StoreManager.GetInstance().GetOnSale(stat) && 
            StoreManager.GetInstance().GetUpgradeLevel(stat)== 0)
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
        purchaseItem.stat = stat;
        purchaseItem.SetupButton();

        // A nonzero owned count enables the selection animation, and a zero count disables it.
        if(Statistics.GetInstance().GetTransactional(stat) > 0)
        {
            if (selectedAnimation)
            {
                selectedAnimation.enabled = true;
            }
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
