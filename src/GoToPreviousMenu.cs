/*
 * Pops the menu stack on a focused click or on Escape, only while parentMenu is the top menu and a
 * menu change is allowed. Awake asserts that parentMenu is set.
 */
using UnityEngine;

public class GoToPreviousMenu : MonoBehaviour
{
	public GameObject parentMenu;
	
	private void Awake()
	{
		Logger.Assert(this.parentMenu != null, "GoToPreviousMenu must have a parent dialog set!");
	}
	
	private void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		if(gameFlowController.CanChangeMenu && gameFlowController.IsMenuCurrentTop(this.parentMenu)) {
			gameFlowController.PopMenu(null);
		}
	}
	
	private void Update()
	{
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		// Every instance polls Escape each frame, but the top-menu check lets only the one on the
		// current top menu pop.
		if(Input.GetKeyUp(KeyCode.Escape) && gameFlowController.IsMenuCurrentTop(this.parentMenu) && gameFlowController.CanChangeMenu) {
			gameFlowController.PopMenu(null);
		}
	}
}
