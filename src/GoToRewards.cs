using UnityEngine;

public class GoToRewards : MonoBehaviour
{
		private void OnClick()
		{
				if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
						return;
				}
		
				GameFlowController flowController = GameFlowController.GetInstance();
				flowController.GoToRewards();
				
		}
}
