/*
 * Acknowledges the unlock notification on an accepted click or when Escape is released, whichever
 * menu is on top.
 */
using UnityEngine;

public class CloseUnlockedSomething : MonoBehaviour 
{	
	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}
		UnlockManager.GetInstance().AcknowledgedNotification();
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			UnlockManager.GetInstance().AcknowledgedNotification();
		}
	}
}
