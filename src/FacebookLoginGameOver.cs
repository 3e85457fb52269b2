/*
 * Starts a login and then runs the login monitor's CheckStatus coroutine on this button.
 */
using UnityEngine;

public class FacebookLoginGameOver : MonoBehaviour 
{
	public FacebookInterface facebook;
	public GameOverLoginCheck loginMonitor;
	
	public void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)){ return; }
		facebook.Login();
		StartCoroutine(loginMonitor.CheckStatus());
    }
}
