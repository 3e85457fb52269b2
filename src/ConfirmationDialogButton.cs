using UnityEngine;

/// <summary>
/// Communicates with the confirmation dialog on clicks
/// 
/// Added "respond to back key" behavior that allows you to press the "Back" key on the device of choice to activate this button.
/// This allows you to use standard shortcut techniques on devices like Android.
/// </summary>
public class ConfirmationDialogButton : MonoBehaviour
{
	public enum ActionType
	{
		Accept,
		Cancel,
	}
	
	public ActionType action;
	public bool respondToBackKey;

	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}
		
		if (action == ActionType.Accept)
		{
			ConfirmationDialog.GetInstance().AcceptClicked();
		}
		else
		{
			ConfirmationDialog.GetInstance().CancelClicked();
		}
	}

	private void Update()
	{
		// Escape, which is the Android Back key, goes through OnClick, so it is filtered by the
		// click manager like a tap.
		if (respondToBackKey && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClick();
		}
	}
}
