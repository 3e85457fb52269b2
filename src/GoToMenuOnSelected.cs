using UnityEngine;

public class GoToMenuOnSelected : MonoBehaviour
{
	public GameObject targetMenu;
	public bool isPopup;
	
	private bool selected = false;
	
	private void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		
		// A click does nothing until the item has received the Selected message. As with GoToMenu,
		// a popup is pushed only when no other popup is showing.
		if(this.selected && gameFlowController.CanChangeMenu) {
					if(this.isPopup) {
						if(!gameFlowController.PopupShowing) {
							gameFlowController.PushPopupMenu(this.targetMenu);
						}
					} else {
						gameFlowController.PushMenu(this.targetMenu, null, null);
					}
				}
	}
	
	private void Selected()
	{
		this.selected = true;
	}
	
	private void Deselected()
	{
		this.selected = false;
	}
	
}
