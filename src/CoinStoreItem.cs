using UnityEngine;
using System.Collections;

/// <summary>
/// A CoinStoreItem is a container for the different types of coins offered in the store.
/// This class covers purchasing coins via Tapjoy, Facebook, G+, and IAP.
/// </summary>
public class CoinStoreItem : SetupSelectItem
{
	public enum CoinStoreItemType
	{
		InvalidItem = 0,
		TapjoyItem,
		FacebookItem,
		GplusItem,
		TwitterItem,
		CoinPackItem,
	};
	public CoinStoreItemType itemType;

	// These are used only for social links
	public int socialAmount;

	public CoinStoreItemButton buyButton;
	public UILabel buyBoldLabel;
	public UILabel buyTextLabel;
	public CoverFlowPanel coverFlow;

	/// <summary>
	/// This is the SKU as set up in the BillingSKUsPJ27 script.
	/// </summary>
	public PurchaseManager.PurchaseSKU coinPackSku = PurchaseManager.PurchaseSKU.Invalid;

	/// <summary>
	/// The sale banner displayed on top of the item.
	/// </summary>
	public GameObject saleBanner;

	/// <summary>
	/// The percent off label on the sale banner.
	/// </summary>
	public UILabel percentOffLabel;

	/// <summary>
	/// Clears the sale state on enable; Selected shows it again when the item is on sale.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		if (saleBanner)
		{
			Utils.SetActiveRecursively(saleBanner, false);
		}
		if (percentOffLabel)
		{
			percentOffLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Builds the labels, the sale banner and the buy button for this item, then hands it to the
	/// buy button as the item to buy.
	/// </summary>
	protected override void Selected()
	{
		BoxCollider buyButtonCollider = buyButton.GetComponentInChildren<BoxCollider>();
		// Turned back on at each selection, since a coin pack that was unavailable turns it off
		// below.
		buyButtonCollider.enabled = true;
		PurchaseManager myPurchaseManager = PurchaseManager.GetInstance();

		// start selected animation, if it exists
		if (selectedAnimation)
		{
			selectedAnimation.Play();
		}

		// hide the sale banner
		if (saleBanner)
		{
			Utils.SetActiveRecursively(saleBanner, false);
		}
		if (percentOffLabel)
		{
			percentOffLabel.text = string.Empty;
		}

		// check for a sale and show if applicable
		if (coinPackSku != PurchaseManager.PurchaseSKU.Invalid)
		{
			if (myPurchaseManager.GetItemOnSale(coinPackSku))
			{
				if (saleBanner)
				{
					Utils.SetActiveRecursively(saleBanner, true);
				}

				if (percentOffLabel)
				{
					percentOffLabel.text = myPurchaseManager.GetPercentOffString(coinPackSku);
				}
			}
		}

		// fix up the label
		if (titleLabel)
		{
			// we don't have any amounts yet, so just blank it 
			long amount = 0;

			// Coin packs get their amount from the SKU and social items from socialAmount; an
			// invalid item stays at 0.
			if (itemType == CoinStoreItemType.CoinPackItem)
			{
				// get the amount off the transaction code
				if (coinPackSku != PurchaseManager.PurchaseSKU.Invalid)
				{
					amount = PurchaseManager.GetInstance().GetAmountGained(coinPackSku);
				}
			}
			else if (itemType == CoinStoreItemType.InvalidItem)
			{
				// do nothing
			}
			else
			{
				amount = socialAmount;
			}

			// build a tag in the "X,XXX,XXX" color which is used for coin-y stuff
			Color32 customColor = new Color32(230, 154, 15, 255);
			// Makes an RRGGBB hex string for an NGUI colour tag; these values give "E69A0F".
			string customColorHEX = string.Format("{0:X2}{1:X2}{2:X2}", customColor.r, customColor.g, customColor.b);
			
			// build the coin amount tag representation
			string coinString;
			// An amount of zero or less gives an empty coloured tag, so the title shows no number.
			if (amount <= 0)
			{
				// leave the label alone
				coinString = string.Empty;
			}
			else
			{
				coinString = Utils.FormatNumber(amount);
			}
			
			// Uses NGUI colour markup, where [-] ends the colour that began with [RRGGBB].
			string amountStr = "[" + customColorHEX + "]" + coinString + "[-]";

			// The localised title must have a {0} placeholder for the amount.
			titleLabel.text = string.Format(Localization.instance.Get(title), amountStr);
		}

		if (descriptionLabel)
		{
			descriptionLabel.text = Localization.instance.Get(description);
		}

		// Set up the button
		if (buyButton && buyBoldLabel && buyTextLabel)
		{
			switch (itemType)
			{
				case CoinStoreItemType.InvalidItem:
					// do nothing
					break;
				case CoinStoreItemType.TapjoyItem:
					buyBoldLabel.text = Localization.instance.Get("GetCoins");
					buyTextLabel.gameObject.SetActive(false);
					buyBoldLabel.gameObject.SetActive(true);
					break;
				case CoinStoreItemType.FacebookItem:
					buyBoldLabel.text = Localization.instance.Get("FacebookOfferButton");
					buyTextLabel.gameObject.SetActive(false);
					buyBoldLabel.gameObject.SetActive(true);
					break;
				case CoinStoreItemType.GplusItem:
					buyBoldLabel.text = Localization.instance.Get("GooglePlusButton");
					buyTextLabel.gameObject.SetActive(false);
					buyBoldLabel.gameObject.SetActive(true);
					break;
				case CoinStoreItemType.TwitterItem:
					buyBoldLabel.text = Localization.instance.Get("TwitterButton");
					buyTextLabel.gameObject.SetActive(false);
					buyBoldLabel.gameObject.SetActive(true);
					break;
				case CoinStoreItemType.CoinPackItem:
					if (!SetUpCoinPurchase())
					{
						buyButtonCollider.enabled = false;
					}
					break;
			}

			buyButton.selectedItem = this;
		}

		// Reset the item
		ApplySelection();

		// This clears the dirty flag kept by SetupSelectItem.
		dirty = false;
	}

	/// <summary>
	/// Shows the store price and returns true only when the SKU is valid and available; otherwise
	/// it shows "Unavailable".
	/// </summary>
	private bool SetUpCoinPurchase()
	{
		bool available = false;

		if (coinPackSku != PurchaseManager.PurchaseSKU.Invalid)
		{
			if (PurchaseManager.GetInstance().GetItemAvailable(coinPackSku))
			{
				buyTextLabel.text = PurchaseManager.GetInstance().GetPurchaseCost(coinPackSku);
				buyTextLabel.gameObject.SetActive(true);
				buyBoldLabel.gameObject.SetActive(false);
				available = true;
			}
			else
			{
				Unavailable();
			}
		}
		else
		{
			Unavailable();
		}

		return available;
	}

	private void Unavailable()
	{
		buyTextLabel.gameObject.SetActive(false);
		buyBoldLabel.gameObject.SetActive(true);
		buyBoldLabel.text = Localization.instance.Get("Unavailable");
	}

	public void Purchase()
	{
		switch (itemType)
		{
			case CoinStoreItemType.InvalidItem:
				// do nothing
				break;
			case CoinStoreItemType.TapjoyItem:
			{
				// show the Tapjoy offer wall to buy stuff
				ExternalInterface.Instance.TapjoyShowOffers();
			}
			break;
			case CoinStoreItemType.FacebookItem:
			case CoinStoreItemType.GplusItem:
			case CoinStoreItemType.TwitterItem:
			{
				TransactionalNames tracker;
				if (itemType == CoinStoreItemType.FacebookItem)
				{
					ExternalInterface.Instance.FacebookLike();
					tracker = TransactionalNames.FacebookCoinsUsed;
				}
				else if (itemType == CoinStoreItemType.GplusItem)
				{
					ExternalInterface.Instance.GooglePlus1();
					tracker = TransactionalNames.GooglePlusCoinsUsed;
				}
				else
				{
					ExternalInterface.Instance.TwitterFollow();
					tracker = TransactionalNames.TwitterCoinsUsed;
				}

				// Social coins are granted only once for each network, while the tracker is still
				// 0; any later click only opens the social action again.
				if (Statistics.GetInstance().GetTransactional(tracker) == 0)
				{
					// Sets the tracker to 1 and adds socialAmount to the coin count.
					Statistics.GetInstance().AddPurchaseTransaction(tracker, 1,
					                                                TransactionalNames.CoinCount, socialAmount);
					Analytics.LogEventWithValue("FREE COINS: " + tracker, 1);
					StartCoroutine(ReportSuccess());
				}
			}
			break;
			case CoinStoreItemType.CoinPackItem:
			{
				// use a coin pack
				PurchaseManager.GetInstance().RequestPurchase(coinPackSku);
			}
			break;
		}
	}

	private IEnumerator ReportSuccess()
	{
		// Do a little spin.
		float time = Time.realtimeSinceStartup;
		// Waits 2 seconds of real time, so timeScale does not change the delay.
		while (Time.realtimeSinceStartup < time + 2.0f)
		{
			yield return null;
		}

		Localization loc = Localization.instance;
		string message = loc.Get("SocialEarnedCoinsDialog");
		message = string.Format(message, Utils.FormatNumber(socialAmount));
		// With no reject text and a null callback, the dialog is only acknowledged.
		ConfirmationDialog.GetInstance().Show(
			message,
			loc.Get("SocialEarnedCoinsDialogAccept"),
			null,
			null // i don't want to shut down the popup window
		    );

		// Filters this item again now that the reward has been claimed, if it has a filter.
		FilterByUpgrade filter = gameObject.GetComponent<FilterByUpgrade>();
		if (filter)
		{
			filter.Filter();
		}
	}
}
