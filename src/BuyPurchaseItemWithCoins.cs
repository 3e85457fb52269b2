/*
 * Runs a one-time coin purchase button for a single store upgrade. SetupButton reads the upgrade
 * level and shows either the owned state or the price, with a sale color, a pulse and an
 * alternating original price when the item is on sale. Start fetches the store and audio
 * singletons and builds the button, and Update rebuilds it whenever OnEnable has set dirty.
 * OnClick checks click focus, ownership and coin balance, then either offers a random "need more
 * coins" dialog or records the purchase and rebuilds the button. OnDisable restores the color, the
 * pulse transform and the text swap.
 */
using UnityEngine;

public class BuyPurchaseItemWithCoins : MonoBehaviour 
{
	public UILabel moneyAmount;
	public GameObject coinsImage;
	private StoreManager storeManager;
	public BoxCollider collision;
	public UILabel buyText;
	public GameObject checkmark;
	public AudioClip successfulPurchaseSFX;

	// exposed for editor
	public TransactionalNames stat;
	public GameObject buttonArt;
	public FadeSwapText fadeSwapText;
	public Animation pulseAnimation;

	// internal
	long upgradeLevel;
	long currentCoins;
	AudioDirector audioDirector;
	int coinCost;

	public void OnEnable()
	{
		// Defers the rebuild to Update, so the button picks up purchases made while it was
		// disabled; storeManager is only set in Start, which runs before the first Update.
		dirty = true;
	}

	private void Start()
	{
		storeManager = StoreManager.GetInstance();
		audioDirector = AudioDirector.GetDirector();

		SetupButton();
		// Start has just built the button, so clearing dirty stops the first Update from
		// rebuilding it a second time.
		dirty = false;
	}
	
	public void SetupButton()
	{
		// Any level above zero counts as owned, so the button only ever sells the first level.
		upgradeLevel = storeManager.GetUpgradeLevel(stat);
		if (upgradeLevel > 0)
		{
			// already bought
			// deactivate everything
			BoughtAlready();
		}
		else
		{
			collision.enabled = true;

			// starting from 0, so show the number
			moneyAmount.text = Utils.FormatNumber(storeManager.GetCoinCost(stat));

			if (checkmark)
			{
				Utils.SetActiveRecursively(checkmark, false);
			}

			Utils.SetActiveRecursively(buttonArt, true);

			fadeSwapText.initialText = moneyAmount.text;
			bool fadeSwapActive = false;

			// The sale styling needs both the sale flag and a non-empty percent-off string.
			if (storeManager.GetOnSale(stat) && storeManager.GetPercentOff(stat, 0) != string.Empty)
			{
				ColorSelector myColorSelector = gameObject.GetComponentInChildren<ColorSelector>();
				if (myColorSelector)
				{
					myColorSelector.standardColor = ColorSwatch.ColorName.SaleBanner;
				}
				if (pulseAnimation)
				{
					pulseAnimation.Play();
				}

				// GOTCHA: Assumes array size will be 0 at index 0 for all coin upgrades
				int originalCost = storeManager.GetOriginalPrice(stat, 0);
				// The original price alternates with the sale price only when it is positive;
				// otherwise fadeSwapActive stays false and the swap is halted below.
				if (originalCost > 0)
				{
					fadeSwapText.alternativeText = Utils.FormatNumber(originalCost);
					fadeSwapText.Run();
					fadeSwapActive = true;
				}
			}

			if (!fadeSwapActive)
			{
				fadeSwapText.Halt();
			}
		}
	}

	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}
		// The cost is read before the ownership check.
		coinCost  = storeManager.GetCoinCost(stat);
		// check if already bought
		if (storeManager.GetUpgradeLevel(stat) > 0) return;

		currentCoins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
		
		// check if can buy
		if (currentCoins < coinCost)
		{
			Localization loc = Localization.instance;
			// The integer Random.Range excludes its upper bound, so index is 0 to 3, and each
			// value picks one of the four dialog sections.
			int index = Random.Range(0, 4);
			string section = string.Empty;
			switch (index)
			{
			case 0:
				section = "NeedMoreCoinsDialog";
				break;
			case 1:
				section = "NeedMoreCoinsDialog2";
				break;
			case 2:
				section = "NeedMoreCoinsDialog3";
				break;
			case 3:
				section = "NeedMoreCoinsDialog4";
				break;
			}

			ConfirmationDialog.GetInstance().Show(
				loc.Get(section),
				loc.Get("NeedMoreCoinsDialogAccept"),
				loc.Get("NeedMoreCoinsDialogReject"),
				delegate(bool accepted)
			{
				if (accepted)
				{
					GameFlowController.GetInstance().GoToCoinStore();
				}
			});
		}
		else
		{
			upgradeLevel = storeManager.GetUpgradeLevel(stat);
			upgradeLevel++;
			// From level 0 this records level 1 and adds -coinCost to CoinCount; SetupButton then
			// sees level 1 and shows the owned state.
			Statistics.GetInstance().AddPurchaseTransaction(stat, upgradeLevel, TransactionalNames.CoinCount, -coinCost);
			Analytics.LogEventWithValue(Analytics.Event.SpentCoins, coinCost);
			if (successfulPurchaseSFX)
			{
				audioDirector.PlayOneShot(successfulPurchaseSFX, true);
			}
			SetupButton();
		}
		
	}

	/// <summary>
	/// Resets the sale color and the pulse transform, so the next enable starts from the plain
	/// button look.
	/// </summary>
	private void OnDisable()
	{
		ColorSelector myColorSelector = gameObject.GetComponentInChildren<ColorSelector>();
		if (myColorSelector)
		{
			myColorSelector.standardColor = ColorSwatch.ColorName.SpendCoinsButton;
		}
		if (pulseAnimation)
		{
			pulseAnimation.Stop();
			pulseAnimation.transform.localPosition = Vector3.zero;
			pulseAnimation.transform.localScale = Vector3.one;
			pulseAnimation.transform.localRotation = Quaternion.identity;
		}
		fadeSwapText.Halt();

	}

	private void BoughtAlready()
	{
		if (checkmark)
		{
			Utils.SetActiveRecursively(checkmark, true);
		}				
		// Disabling the collider stops further clicks on an owned item.
		collision.enabled = false;
		moneyAmount.text = Localization.instance.Get("Owned");
		Utils.SetActiveRecursively(coinsImage, false);
		Utils.SetActiveRecursively(buttonArt , false);
	}
	
	bool dirty;
	
	private void Update()
	{
		if (dirty) {
			SetupButton();
			dirty = false;
		}
	}
}
