/*
 * Opens the store menu picked by storePanel and plays a click sound. After the push, it asks that
 * menu's StoreInventorySelector, if present, to select storeItem. Go is public, and a direct call
 * skips the click-focus and enabled checks in OnClick.
 */
using UnityEngine;

public class GoToStore : MonoBehaviour
{
	public StoreTabs storePanel;
	public StoreInventoryItems storeItem;
	public AudioClip audioClip = null;
	public bool audioHighPriority = false;
	public float audioVolume = 1.0f;
	/// <summary>
	/// The priority used when audioHighPriority is set.
	/// </summary>
	private static readonly int CLICK_SOUND_PRIORITY = 110;

	private void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		if(this.enabled) {
			this.Go ();
		}
	}

	public void Go() {
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		if(gameFlowController.CanChangeMenu) {
			Logger.Log ("inside go to store");
			
			GameObject targetMenu = null;
			switch(storePanel) {
				case StoreTabs.coinStore : targetMenu = gameFlowController.coinsUI; break;
				case StoreTabs.perks : targetMenu = gameFlowController.perksStoreUI; break;
				// The upgrades and inventory tabs share the power-ups store. A tab not listed
				// leaves targetMenu null, which the assert reports.
				case StoreTabs.upgrades : case StoreTabs.inventory : targetMenu = gameFlowController.powerupsStoreUI; break;
				case StoreTabs.malwear : targetMenu = gameFlowController.malwearStoreUI; break;
				case StoreTabs.specialOffers : targetMenu = gameFlowController.specialOffersStoreUI; break;
					
			}
			Logger.Assert(targetMenu != null, "No panel specified for " + this.storePanel);
			if(audioHighPriority) {
				AudioDirector.GetDirector().PlayOneShotWithPriority(audioClip, audioVolume, true, CLICK_SOUND_PRIORITY);			
			} else {
				AudioDirector.GetDirector().PlayOneShot(audioClip, audioVolume, true);							
			}
			gameFlowController.PushMenu(targetMenu, delegate() {
				// When storeItem equals aFailSafeValue, nothing is preselected.
				if(this.storeItem != StoreInventoryItems.aFailSafeValue) {
					StoreInventorySelector storeSelector = targetMenu.GetComponent<StoreInventorySelector>();
				
					if(storeSelector) {
						storeSelector.SelectItem(this.storeItem);
					}
				}

			}, null);
			
		}
	}
	
}
