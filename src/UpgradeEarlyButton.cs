/*
 * Lets the player pay coins to unlock an item early from a requirements panel. SetLockedObject
 * stores the cost stat and the stat to record, then shows the price, the first unlock requirement,
 * and a prompt chosen by whether the player can afford it. OnClick rechecks the balance and either
 * opens the coin store or records the purchase and pops the menu.
 */
using UnityEngine;

public class UpgradeEarlyButton : MonoBehaviour {

	StoreManager storeManager;
	
	private TransactionalNames stat;
	
	private TransactionalNames boughtEarlyStat;
	
	private long coinCost, currentCoins, upgradeLevel;
	
	public AudioClip successfulPurchaseSFX;
	
	
	public GameObject thisMenu;
	
	private BooleanStore.BooleanName lockedObject;
	
	private UnlockManager unlockManager;
	
	public UILabel 		heading;
	public GameObject 	requirement1;
	public UISlider 	progressBar1;
	public UILabel 		reqText1;
	public UILabel 		coinText;
	
	public UILabel		unlockEarlyInstructionText;
	public UILabel		unlockOrGetCoinsText;
	
	public GameObject	storeMenu;
	
	private UpgradeButton upgradeButton;
	
	
	private void Start() {
		storeManager = StoreManager.GetInstance();
		unlockManager = UnlockManager.GetInstance();
	}
	
	public TransactionalNames GetStat() {
		return stat;
	}
	
	private void OnClick() {
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		// Cost and coins are read again at click time, since the balance can change after the
		// panel was set up.
		coinCost = storeManager.GetCoinCost(stat);
		
		currentCoins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
			
		if(currentCoins < coinCost) {
			GameFlowController.GetInstance().GoToCoinStore();
		} else if(GameFlowController.GetInstance().CanChangeMenu){

			// This branch runs only when the menu can change; otherwise an affordable click does
			// nothing. The purchase records boughtEarlyStat with quantity 1 and subtracts the cost
			// in one transaction.
			Statistics.GetInstance().AddPurchaseTransaction(boughtEarlyStat, 1, TransactionalNames.CoinCount, -coinCost);

			Analytics.LogEventWithValue(Analytics.Event.SpentCoins, coinCost);
			
			if(successfulPurchaseSFX) {
				AudioDirector.GetDirector().PlayOneShot(successfulPurchaseSFX, true);
			}
			

			// pop all menus and go back
			GameFlowController.GetInstance().PopMenu(null);
		}
		
		
	}
	
	public void SetLockedObject(BooleanStore.BooleanName locked, bool showRequirementsTitle, TransactionalNames myStat, bool hideIfGoingToStore, TransactionalNames boughtItemStat) {
		boughtEarlyStat = boughtItemStat;
		
		// Start may not have run yet when the panel is filled, so the store reference is fetched
		// here if it is missing. OnClick relies on the reference being set by either this method
		// or Start.
		if(storeManager == null) {
			storeManager = StoreManager.GetInstance();
		}
		
		stat = myStat;
		
		coinCost = storeManager.GetCoinCost(stat);
		
		coinText.text = Utils.FormatNumber(coinCost);
		
		currentCoins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);	
		
		// The prompt uses the same test as OnClick: fewer coins than the cost shows GetCoins, and
		// an equal or larger balance shows UnlockNow.
		if(currentCoins < coinCost) {
			unlockOrGetCoinsText.text = Localization.instance.Get("GetCoins");
			unlockEarlyInstructionText.text = Localization.instance.Get("NeedMoreCoinsToUnlockEarly");
		} else {
			unlockOrGetCoinsText.text = Localization.instance.Get("UnlockNow");
			unlockEarlyInstructionText.text = Localization.instance.Get("UnlockEarly");
		}
			
		unlockManager = UnlockManager.GetInstance();
		
		lockedObject = locked;
		
		coinText.text = Utils.FormatNumber(StoreManager.GetInstance().GetCoinCost(stat));
		
		if(!showRequirementsTitle) {
			heading.text = Localization.instance.Get("RequirementsUnknown");
		}
		else {
			heading.text = unlockManager.GetStatHeading(locked);
		}
		
		string instructions = string.Empty;
				
		float progress = 0;
					
		bool checkedOff = false;
					
		unlockManager.GetInstructionsForUnlock(lockedObject, 0, out instructions, out progress, out checkedOff);
					
		reqText1.text = instructions;
					
		progressBar1.sliderValue = progress;
	}
}
