/*
 * Runs one store row for buying or upgrading a powerup stat. SetupButton reads the stat's level,
 * cost, sale state and descriptions from StoreManager and the powerup's PowerupLevelDescriptions.
 * It then sets the labels, lock art, sale pulse, price swap text and level divots, and returns
 * whether the purchase button should be shown. OnClick checks the coin balance and either offers
 * the coin store or records the purchase through Statistics. Start must run before SetupButton,
 * because Start captures the cost label position that SetupButton restores.
 */
using UnityEngine;
using System;

public class UpgradeButton : MonoBehaviour {
	
	public GameObject[] upgradeDivots;
	
	private int numberOfCostSlots;
	
	public GameObject upgradeButtonArt;
	
	public GameObject lockArt;
	
	public UILabel genericUpgradeDescription;
	
	public UILabel powerupTitle;
	
	public UILabel upgradeDescription;
	
	public UILabel unlockRequirementsText;

	public UISlider progressBar1;
	
	public TransactionalNames boughtEarlyStat;
	
	public PowerupStorePopUp myParent;
	
	public BooleanStore.BooleanName locked;

	
	public UISprite coinImage;
	public UILabel upgradeCostText;
	public UILabel upgradeText;
	public UILabel levelText;
	
	public AudioClip successfulPurchaseSFX;
	
	public TransactionalNames stat;
	
	public FadeSwapText fadeSwapText;
	
	public Animation pulseAnimation;
	
	private PowerupLevelDescriptions currentDescription;
	
	private GameObject myPowerup;
	
	/// <summary>
	/// Description under the button. It is kept as a field so the max-level branch can blank it
	/// after it was first written.
	/// </summary>
	private string currentDescriptionText;

	/// <summary>
	/// World-space x of the cost label when first laid out. Each SetupButton call moves the label
	/// back to this x while keeping its current y and z.
	/// </summary>
	private float startingPosUpgradeText;
	
	private static Action<bool> hi;
	
	public bool SetupButton() {
		Logger.Log("Setup called for " + stat);
		
		bool showUpgradeButton = false;
		
		StoreManager storeManager = StoreManager.GetInstance();

		long upgradeLevel = storeManager.GetUpgradeLevel(stat);
		
		int coinCost = storeManager.GetCoinCost(stat);
		
		ColorSelector colors = gameObject.GetComponentInChildren<ColorSelector>();
		
		if(colors) {
			colors.standardColor = ColorSwatch.ColorName.SpendCoinsButton;
		}
		
		// Reset the pulse to its rest pose so that an earlier sale animation does not leave the
		// button offset or scaled.
		if(pulseAnimation) {
			pulseAnimation.Stop();	
			pulseAnimation.transform.localPosition = Vector3.zero;
			pulseAnimation.transform.localScale = Vector3.one;
			pulseAnimation.transform.localRotation = Quaternion.identity;
		}
		
		myPowerup = storeManager.GetPowerup(stat);

		if(myPowerup) {
			currentDescription = myPowerup.GetComponent<PowerupLevelDescriptions>();
			
			if(powerupTitle != null) {
				powerupTitle.text = Localization.instance.Get(currentDescription.powerupName);
			}
			
			if(genericUpgradeDescription != null) {
				genericUpgradeDescription.text = Localization.instance.Get(currentDescription.levelUpDescriptions[0]);
			}
			
			// Descriptions are indexed by level. At level 0 the entry only selects this branch,
			// and the text becomes a single space; at level 2, entry 2 is shown through
			// NextUpgradeFormat. Once the level reaches the array length, the last entry is shown
			// as it is.
			if(currentDescription && upgradeLevel < currentDescription.levelUpDescriptions.Length) {
				string desc = Localization.instance.Get(currentDescription.levelUpDescriptions[upgradeLevel]);
				
				if(upgradeLevel > 0) {
					string nextUpgradeFormat = Localization.instance.Get("NextUpgradeFormat");
					
					currentDescriptionText = string.Format(nextUpgradeFormat, desc);
				} else {
					currentDescriptionText = " ";
				}
			} else {
				currentDescriptionText = Localization.instance.Get(currentDescription.levelUpDescriptions[currentDescription.levelUpDescriptions.Length - 1]);
			}
		} else {
			Logger.Error("could not find powerup " + stat);
		}
		
		upgradeDescription.text = currentDescriptionText;
		
		coinImage.enabled = true;

		if(levelText != null) {
			if(upgradeLevel > 0) {
				levelText.text = string.Format(Localization.instance.Get("UpgradeLevel"), upgradeLevel); 
			}
			else {
				levelText.text = string.Empty;
			}
		}
		
		// Level 0 means the powerup is not yet owned. A cost of -1 or a Power_UP store type shows
		// UnlockNow plus the first unlock requirement; any other case shows a plain Unlock label.
		// In both cases the button is shown.
		if(upgradeLevel == 0) {
			if(coinCost == -1 || storeManager.GetStoreType(stat) == StoreManager.StoreType.Power_UP ) {
				upgradeText.text = Localization.instance.Get("UnlockNow");
				
				SetLockedObject();
				
				upgradeCostText.text = Utils.FormatNumber(coinCost);
				
				upgradeCostText.transform.position = new Vector3(startingPosUpgradeText, upgradeCostText.transform.position.y, upgradeCostText.transform.position.z);
			} else {
				upgradeText.text = Localization.instance.Get("Unlock");
				
				upgradeCostText.text = Utils.FormatNumber(coinCost);
				
				upgradeCostText.transform.position = new Vector3(startingPosUpgradeText, upgradeCostText.transform.position.y, upgradeCostText.transform.position.z);
			}
				
			coinImage.enabled = true;
			showUpgradeButton = true;
		} else if(coinCost == -1) {
			coinImage.enabled = false;
			
			upgradeText.text = Localization.instance.Get("Upgrade") + " " + Localization.instance.Get("Max");
			
			currentDescriptionText = string.Empty;
			upgradeDescription.text = currentDescriptionText;

			showUpgradeButton = false;
		} else {
			upgradeCostText.text = Utils.FormatNumber(coinCost);
				
			upgradeCostText.transform.position = new Vector3(startingPosUpgradeText, upgradeCostText.transform.position.y, upgradeCostText.transform.position.z);
				
			//resize label if necessary
			if(upgradeCostText.gameObject.activeInHierarchy) {
				// Forcing ResizeLabelToFit now makes the new cost fit at once; it only runs when
				// the label is active in the hierarchy.
				ResizeLabelToFit label = upgradeCostText.GetComponent<ResizeLabelToFit>();
								
				if(label) {
					label.Update();
				}
			}
			
			upgradeText.text = Localization.instance.Get("Upgrade");
				
			coinImage.enabled = true;
			showUpgradeButton = true;
		}
		
		bool fadeRunning = false;
		
		//update upgrade cost text
		if(coinImage.enabled) {
			// The sale display applies only while a price is shown. When there is a non-empty
			// percent-off string and an original price above zero, FadeSwapText alternates the
			// current cost with the original price, for example 800 and 1000.
			fadeSwapText.initialText = upgradeCostText.text;
					
					if(storeManager.GetOnSale(stat) && storeManager.GetPercentOff(stat, (int)upgradeLevel) != "") {
						
						if(colors) {
							colors.standardColor = ColorSwatch.ColorName.SaleBanner;
						}
						
						if(pulseAnimation) {
							pulseAnimation.Play();
						}
						
						int originalPrice = storeManager.GetOriginalPrice(stat, (int)upgradeLevel);
						
						if(originalPrice > 0) {
							fadeSwapText.alternativeText = Utils.FormatNumber(originalPrice);

							fadeSwapText.Run();
							
							fadeRunning = true;
						}
					}
		}
		
		// Any case that did not start the swap halts it, so an ended sale stops alternating.
		if(!fadeRunning) {
			fadeSwapText.Halt();
		}

		//turn locks off and on
		if(lockArt != null && upgradeLevel == 0) {
			Utils.SetActiveRecursively(lockArt, true);
		} else if(lockArt != null) {
			Utils.SetActiveRecursively(lockArt, false);
		}				
		
		if(upgradeDivots.Length > 0) {
			//hide
			
			for(int i = 0; i < upgradeDivots.Length; i++) {
				// Every divot is first tweened with Play(true), then the first levelsToFill divots
				// with Play(false). The level is capped at the divot count: level 7 with 5 divots
				// fills all 5, and level 2 fills divots 0 and 1.
				upgradeDivots[i].GetComponent<TweenColor>().Play(true);
			}
			
			int levelsToFill = (int)Mathf.Min(upgradeLevel, upgradeDivots.Length);
			
			//fill
			for(int i = 0; i < levelsToFill; i++) {
				upgradeDivots[i].GetComponent<TweenColor>().Play(false);
			}
		}

		return showUpgradeButton;
	}
	
	private void Start() {
		currentDescriptionText = string.Empty;
		
		if(powerupTitle != null) {
			powerupTitle.text = string.Empty;
		}
		
		if(genericUpgradeDescription != null) {
			genericUpgradeDescription.text = string.Empty;
		}

		startingPosUpgradeText = upgradeCostText.transform.position.x;
	}
	
	private void OnClick() {
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		StoreManager storeManager = StoreManager.GetInstance();
		
		int coinCost = storeManager.GetCoinCost(stat);
		
		// A cost of -1 means nothing can be bought, so the click does nothing.
		if(coinCost == -1) {
			return;
		}
		
		long currentCoins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
		
		if(currentCoins < coinCost) {

			
			Localization localizer = Localization.instance;

			// The integer Range excludes its upper bound, so each of the four dialog texts is
			// picked with equal odds.
			int randomNumber = UnityEngine.Random.Range(0, 4);
			
			string dialogToHit = "NeedMoreCoinsDialog";
			switch(randomNumber) {
			case 0:
				dialogToHit = "NeedMoreCoinsDialog";
				break;
			case 1:
				dialogToHit = "NeedMoreCoinsDialog2";
				break;
			case 2:
				dialogToHit = "NeedMoreCoinsDialog3";
				break;
			case 3:
				dialogToHit = "NeedMoreCoinsDialog4";
				break;
			}

			ConfirmationDialog.GetInstance().Show(
				localizer.Get(dialogToHit), 
				localizer.Get("NeedMoreCoinsDialogAccept"), 
				localizer.Get("NeedMoreCoinsDialogReject"), 
				
				delegate(bool accepted) {
					// Only acceptance has an effect here: it switches to the coin store.
					if(accepted) {
						GameFlowController.GetInstance().GoToCoinStore();
					}
				});
		} else {
			long newLevel = 0;
			
			// Buying an unowned Power_UP records the separate bought-early stat with quantity 1
			// and leaves newLevel at 0 for analytics. Any other purchase records the next level
			// (level 2 becomes 3). In both cases the coin cost is subtracted in the same
			// transaction.
			if(storeManager.GetUpgradeLevel(stat) == 0 && storeManager.GetStoreType(stat) == StoreManager.StoreType.Power_UP) {
				Statistics.GetInstance().AddPurchaseTransaction(boughtEarlyStat, 1, TransactionalNames.CoinCount, -coinCost);
			} else {
				newLevel = storeManager.GetUpgradeLevel(stat);
				newLevel++;
				
				Statistics.GetInstance().AddPurchaseTransaction(stat, newLevel, TransactionalNames.CoinCount, -coinCost);
			}
			
			Analytics.LogEventWithValue("Powerup Upgrade: " + stat.ToString(), newLevel);
			
			Analytics.LogEventWithValue(Analytics.Event.SpentCoins, coinCost);
			
			if(successfulPurchaseSFX) {
				AudioDirector.GetDirector().PlayOneShot(successfulPurchaseSFX, true);
			}
		}
	}
	
	/// <summary>
	/// Shows the first unlock requirement for locked, with its progress, on this button's own
	/// labels.
	/// </summary>
	public void SetLockedObject() {

		UnlockManager unlockManager = UnlockManager.GetInstance();
			
		string instructions = string.Empty;
				
		float progress = 0;
					
		bool checkedOff = false;
					
		unlockManager.GetInstructionsForUnlock(locked, 0, out instructions, out progress, out checkedOff);
					
		unlockRequirementsText.text = instructions;
					
		progressBar1.sliderValue = progress;
	
	}
	
	
}
