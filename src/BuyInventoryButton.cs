/*
 * A store button that spends coins to add a fixed amount to one inventory stat. SetupButton reads
 * the amount and coin cost from StoreManager for stat and costIndex, fills the labels, and shows
 * the owned count only once upgradeStat has a level above zero. When the stat is on sale with a
 * percent-off string, it recolors and pulses the button and swaps the cost text with the original
 * price. OnDisable undoes the sale look, and OnClick uses the coinCost and inventoryAmountAdded
 * that SetupButton stored.
 */
using UnityEngine;

public class BuyInventoryButton : MonoBehaviour 
{
	
	public UILabel costText;
	public UILabel amountLabel;
	/// <summary>
	/// Price in coins that OnClick compares with the balance and then deducts.
	/// </summary>
	private int coinCost;
	public TransactionalNames stat;
	public TransactionalNames upgradeStat;
	public int inventoryAmountAdded;
	public int costIndex;
	private long currentCoins;
	private long currentInventory;
	public UILabel currentInventoryText;
	public UILabel currentInventoryNoText;
	
	public AudioClip successfulPurchaseSFX;
	public AudioClip confirmSFX;
	public FadeSwapText fadeSwapText;
	public Animation pulseAnimation;
	
	PowerupLevelDescriptions currentDescription;
	string currentDescriptionText;
	
	public void SetupButton()
	{
		StoreManager storeManager = StoreManager.GetInstance();
		
		// Without the upgrade, both owned-count labels are blanked so text from an earlier setup
		// does not stay visible.
		if (storeManager.GetUpgradeLevel(upgradeStat) > 0)
		{
			currentInventory = Statistics.GetInstance().GetTransactional(stat);
			string youGot = Localization.instance.Get("YouGot");
			if (currentInventoryText != null)
			{
				currentInventoryText.text = string.Format(youGot, Utils.FormatNumber(currentInventory));
			}
			
			if (currentInventoryNoText != null)
			{
				currentInventoryNoText.text = Utils.FormatNumber(currentInventory);
			}
		}
		
		else 
		{
			if (currentInventoryNoText != null)
			{
				currentInventoryNoText.text = string.Empty;
			}
		
			if (currentInventoryText != null)
			{
				
				currentInventoryText.text = string.Empty;
			}
		}
		
	
		inventoryAmountAdded = storeManager.GetAmountToAdd(stat, costIndex);
		amountLabel.text = "+" + inventoryAmountAdded.ToString();
		
		coinCost = storeManager.GetInventoryCost(stat, costIndex);
		costText.text = Utils.FormatNumber(coinCost);
		// Kept as the text the fade swap shows alongside the alternative price.
		fadeSwapText.initialText = costText.text;
	
	
		// The default color and pulse transform are restored first, so a button set up again after
		// a sale ends drops the banner color and any mid-pulse pose.
		ColorSelector colorSelector = gameObject.GetComponentInChildren<ColorSelector>();
		if(colorSelector){
			colorSelector.standardColor = ColorSwatch.ColorName.SpendCoinsButton;
		}
		if(pulseAnimation)
		{
			pulseAnimation.Stop();
			pulseAnimation.transform.localPosition = Vector3.zero;
			pulseAnimation.transform.localScale = Vector3.one;
			pulseAnimation.transform.localRotation = Quaternion.identity;

		}
		
		// Stays false unless a sale with a positive original price starts the swap; otherwise the
		// swap is halted below.
		bool shouldFade = false;
		
		if (storeManager.GetOnSale(stat)){
			if (storeManager.GetPercentOff(stat, costIndex) != string.Empty)
			{
				
				if(colorSelector){
					colorSelector.standardColor = ColorSwatch.ColorName.SaleBanner;
				}
				
				if (pulseAnimation)
					pulseAnimation.Play();
		
		
				int originalPrice = storeManager.GetOriginalPrice(stat, costIndex);
			
		
				// With an original price of zero or less, the sale color and pulse still apply but
				// the cost text does not alternate.
				if (originalPrice > 0)
				{
					string formattedOldPrice = Utils.FormatNumber(originalPrice);
					fadeSwapText.alternativeText = formattedOldPrice;
					fadeSwapText.Run();
					shouldFade = true;
				}
			}
		}
		
		if (!shouldFade)
		{
			fadeSwapText.Halt();
		}
	}
	
	void Start() 
	{
		SetupButton();
		
		coinCost = StoreManager.GetInstance().GetInventoryCost(stat, costIndex);
		costText.text = Utils.FormatNumber(coinCost);
	}
	
	void OnDisable() 
	{
		ColorSelector colorSelector = gameObject.GetComponentInChildren<ColorSelector>();
		
		if(colorSelector){
			colorSelector.standardColor = ColorSwatch.ColorName.SpendCoinsButton;

		}
		if(pulseAnimation)
		{
			pulseAnimation.Stop();
			pulseAnimation.transform.localPosition = Vector3.zero;
			pulseAnimation.transform.localScale = Vector3.one;
			pulseAnimation.transform.localRotation = Quaternion.identity;

		}	
		fadeSwapText.Halt();
		
	}
	
	void OnClick()
	{
		// The click is ignored unless ClickFocusManager accepts this button's collider.
		if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
			return;
		
		currentCoins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
		
		if (currentCoins < coinCost)
		{
			if (confirmSFX != null) 
			{
				AudioDirector.GetDirector().PlayOneShot( confirmSFX, true );				
			}
			
			Localization localization = Localization.instance;
			// The integer overload excludes the upper bound, so this picks 0 to 3, one of the four
			// messages.
			int whichDialog = Random.Range(0, 4);
			string messageString = string.Empty;
			
			switch (whichDialog)
			{
				case 0:
					messageString = "NeedMoreCoinsDialog";
					break;
				case 1:
					messageString = "NeedMoreCoinsDialog2";
					break;
				case 2:
					messageString = "NeedMoreCoinsDialog3";
					break;
				case 3:
					messageString = "NeedMoreCoinsDialog4";
					break;
			}

			ConfirmationDialog.GetInstance().Show(localization.Get(messageString), localization.Get("NeedMoreCoinsDialogAccept"), localization.Get("NeedMoreCoinsDialogReject"), delegate(bool accepted) {
				
				if (accepted)
				{
					GameFlowController.GetInstance().GoToCoinStore();
				}
				
			});		
		}
		
		else
		{
			// The new total is absolute: with 5 owned and 3 added, 8 is recorded together with a
			// coin change of minus coinCost.
			currentInventory = Statistics.GetInstance().GetTransactional(stat);
			currentInventory += inventoryAmountAdded;
			Statistics.GetInstance().AddPurchaseTransaction(stat, currentInventory, TransactionalNames.CoinCount, -coinCost);

			// Logs the number of coins spent rather than the current number on hand. This is more useful for tuning.
			Analytics.LogEventWithValue(Analytics.Event.SpentCoins, coinCost);

			if ( successfulPurchaseSFX != null )
			{
				AudioDirector.GetDirector().PlayOneShot( successfulPurchaseSFX, true );
			}
		}
	}
}
