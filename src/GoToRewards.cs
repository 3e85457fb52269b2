/*
 * Opens the rewards screen through the flow controller on a click that wins click focus.
 */
using UnityEngine;

public class GoToRewards : MonoBehaviour
{
		private void OnClick()
		{
				if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
						return;
				}
		
				GameFlowController.GetInstance().GoToRewards();
				
		}
}
