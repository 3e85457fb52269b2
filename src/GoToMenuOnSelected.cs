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
		
		// A click does nothing until the item has received the Selected message.
		if(this.selected) {
					gameFlowController.PushMenu(this.targetMenu, null, null);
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
