/*
 * Hides the popup window on an accepted click or when Escape is released.
 */
using UnityEngine;

public class ClosePopupTutorial : MonoBehaviour 
{
	void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}
		PopupWindow.GetInstance().Hide();
	}
	
	void Update() 
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			PopupWindow.GetInstance().Hide();
		}
	}
}
