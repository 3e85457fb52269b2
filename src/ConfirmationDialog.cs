using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton yes/no dialog shown as a popup on the menu stack. A null cancel text shows the accept
/// button alone. Closing pops the popup and then calls back with the answer; nothing here waits on
/// scaled time, so it works while the game is paused.
/// </summary>
public class ConfirmationDialog : MonoBehaviour
{
	public delegate void Callback(bool accepted);
	
	public GameObject dialog;
	public UILabel messageLabel;
	public UILabel acceptLabel;
	public UILabel cancelLabel;
	public GameObject cancelButton;
	
	private Callback callback;
	private bool closing;
	
	private static ConfirmationDialog instance = null;
	
	public static ConfirmationDialog GetInstance()
	{
		return instance;
	}
	
	private void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
		instance = this;
	}
	
	public void Show(string message, string acceptText, string cancelText, Callback newCallback)
	{
		callback = newCallback;
		GameFlowController.GetInstance().PushPopupMenu(dialog);
		
		messageLabel.text = message;
		acceptLabel.text = acceptText;
		// Pushing the popup turned every button on, so the cancel button is hidden after it.
		bool canCancel = !string.IsNullOrEmpty(cancelText);
		Utils.SetActiveRecursively(cancelButton, canCancel);
		if (canCancel)
		{
			cancelLabel.text = cancelText;
		}
	}
	
	public void AcceptClicked()
	{
		Close(true);
	}
	
	public void CancelClicked()
	{
		Close(false);
	}
	
	private void Close(bool accepted)
	{
		// A second answer before the dialog is gone is ignored.
		if (!closing)
		{
			closing = true;
			StartCoroutine(DoClose(accepted));
		}
	}
	
	/// <summary>
	/// The pop waits one frame, so the back key that answered the dialog is not taken again in the
	/// same frame by the screen underneath.
	/// </summary>
	private IEnumerator DoClose(bool accepted)
	{
		yield return null;
		closing = false;
		GameFlowController.GetInstance().PopMenu(delegate() {
			if (callback != null)
			{
				callback(accepted);
			}
		});
	}
}
