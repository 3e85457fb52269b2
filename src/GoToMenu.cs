/*
 * Pushes targetMenu on a focused click when a menu change is allowed. A popup target is pushed
 * only if no popup is already showing.
 */
using UnityEngine;

public class GoToMenu : MonoBehaviour
{
	public GameObject targetMenu;
	public bool isPopup;
	
	private void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		GameFlowController gameFlowController = GameFlowController.GetInstance();

			if(gameFlowController.CanChangeMenu) {
				if(this.isPopup) {
					if(!gameFlowController.PopupShowing) {
						gameFlowController.PushPopupMenu(this.targetMenu);
					}
				} else {
					gameFlowController.PushMenu(this.targetMenu, null, null);
				}
			}
	}
}
