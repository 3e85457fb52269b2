/*
 * Lets the player spend coins to mark one mission complete. When enabled, it waits a frame, writes
 * the store's skip cost into every cost label, then compares it with the coin balance to pick
 * between a need-more-coins message and a cost description. SetMission and SetMissionReqScreen
 * should be called before a click. On click it rechecks the balance and either opens the coin
 * store or deducts the cost, completes the mission and pops the menu.
 */
using UnityEngine;
using System.Collections;

public class SkipMissionButton : MonoBehaviour {
	long currentCoins;
	public UILabel[] coinCostLabels;
	public AudioClip successfulPurchaseSFX;
	public UILabel notEnoughText;
	public GameObject disabledBuyButton; 

	private int missionID;
	MissionManager missionManager;
	private MissionRequirementsScreen missionReqScreen;

	int coinCost;

	void OnEnable(){
		StartCoroutine(Setup ());
	}
	
	IEnumerator Setup(){
		yield return null;
		StoreManager storeManager = StoreManager.GetInstance();
		for(int x = 0;x<coinCostLabels.Length;x++){
			coinCostLabels[x].text = Utils.FormatNumber(storeManager.missionSkipCost);
		}
		coinCost = storeManager.missionSkipCost;
		currentCoins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
		// The comparison is strict, so with a cost of 500, a balance of 499 takes this branch
		// while exactly 500 proceeds.
		if(currentCoins < coinCost) {
				Utils.SetActiveRecursively(gameObject,false);
				notEnoughText.text = Localization.instance.Get ("NeedMoreCoins");
		}
		else {
			Utils.SetActiveRecursively(disabledBuyButton,false);
			string format = Localization.instance.Get ("SkipMissionDescriptionFormat");
			string message = string.Format(format, Utils.FormatNumber(coinCost));
			notEnoughText.text = message;
		}
	}

	public void SetMission(int value){
		missionID = value;
	}

	public void SetMissionReqScreen(MissionRequirementsScreen screen)
	{
		missionReqScreen = screen;
	}

	void OnClick(){
		if(ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)){
			if(GameFlowController.GetInstance().CanChangeMenu) {

				// Query the StoreManager for the cost of skipping missions
				StoreManager storeManager = StoreManager.GetInstance();
				coinCost = storeManager.missionSkipCost;
				// Cost and balance are reread here rather than reused from Setup, since either may
				// have changed since the button was enabled.
				currentCoins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
				if(currentCoins < coinCost) {
					GameFlowController.GetInstance().GoToCoinStore();	
				}
				else {
					if(successfulPurchaseSFX) {
						AudioDirector.GetDirector().PlayOneShot(successfulPurchaseSFX, true);
					}

					// Use up the necessary coins to skip the mission
					Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.CoinCount, -coinCost);
					missionManager = MissionManager.GetInstance();
					missionManager.SetMissionComplete(missionID);
					// The callback dereferences missionReqScreen, so SetMissionReqScreen must have
					// run first.
					GameFlowController.GetInstance().PopMenu( () => {
							missionReqScreen.UpdateMissionsNow();
						});
				}
			}

		}
	}
}
