/*
 * On a focused click, switches the flow controller to tutorial mode and then starts the tutorial,
 * in that order.
 */
using UnityEngine;

public class GoToTutorial : MonoBehaviour
{
	private void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		
		gameFlowController.SetTutorialMode();
		gameFlowController.StartTutorial();	
	}
}
