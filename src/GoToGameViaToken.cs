/*
 * Starts the current game mode on a focused click when a menu change is allowed. With
 * shouldBeSelected set, the item must first have received the Selected message.
 */
using UnityEngine;

public class GoToGameViaToken : MonoBehaviour
{
	public bool shouldBeSelected = false;
	
	private bool selected = false;

	private void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		if(!this.shouldBeSelected || (this.shouldBeSelected && this.selected)) {
			if(GameFlowController.GetInstance().CanChangeMenu) {
				GameFlowController.GetInstance().StartGameMode();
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
