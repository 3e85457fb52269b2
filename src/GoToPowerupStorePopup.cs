/*
 * Opens the shared power-up store menu on a focused click. The PushMenu callback then configures
 * the store with this button's stats, icon sprite name and unlock settings.
 */
using UnityEngine;

public class GoToPowerupStorePopup : MonoBehaviour
{
	public TransactionalNames upgradeStat;
	public TransactionalNames inventoryStat;

	public TransactionalNames earlyUnlock;
	public BooleanStore.BooleanName unlockedYetBool;
	public GameObject powerupStoreMenu;
	public string iconSpriteName;
	public bool isPowerup;

	public PowerupStorePopUp powerupStore;
	private void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		// Unlike the popup path in GoToMenu, nothing here checks whether a popup is showing.
		if(gameFlowController.CanChangeMenu) {
		gameFlowController.PushMenu(this.powerupStoreMenu, delegate() {powerupStore.SetUp(isPowerup, upgradeStat, inventoryStat, iconSpriteName, earlyUnlock, unlockedYetBool);} , null);
			
			
			
		}
	}

}
