/*
 * Starts a Facebook login and closes the parent window when it is the top menu.
 */
using UnityEngine;

public class FacebookLoginButton : MonoBehaviour 
{
	public GameObject parentWindow;
	
	public void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)){ return; }
		FacebookInterface.GetInstance().Login();
		// Pops only when parentWindow is on top, so another menu is not closed instead.
		if (GameFlowController.GetInstance().IsMenuCurrentTop(parentWindow))
		{
			GameFlowController.GetInstance().PopMenu(null);
		}
	}
}
