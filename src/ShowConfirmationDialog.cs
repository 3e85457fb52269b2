/*
 * On an accepted click, opens the shared ConfirmationDialog with the localized text and button
 * captions, then sends acceptMessage or cancelMessage by name to its target depending on the
 * answer.
 */
using UnityEngine;

/// <summary>
/// Used as a trigger for ConfirmationDialog.
/// </summary>
public class ShowConfirmationDialog : MonoBehaviour
{
	public string text;
	public string acceptButtonText;
	public string cancelButtonText;

	public GameObject acceptMessageTarget;
	public string acceptMessage;
	
	public GameObject cancelMessageTarget;
	public string cancelMessage;
	
	public void OnClick()
	{
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
        }

		Localization loc = Localization.instance;
	
		ConfirmationDialog.GetInstance().Show(loc.Get(text), loc.Get(acceptButtonText), loc.Get(cancelButtonText),
		delegate(bool accepted)
		{
	        // If no target is set for the chosen answer, nothing is sent, and a target with no
	        // matching method is ignored because of DontRequireReceiver.
	        if (accepted && acceptMessageTarget)
	        {
	            acceptMessageTarget.SendMessage(acceptMessage, null, SendMessageOptions.DontRequireReceiver);
	        }
	        else if(!accepted && cancelMessageTarget)
	        {
	            cancelMessageTarget.SendMessage(cancelMessage, null, SendMessageOptions.DontRequireReceiver);
	        }
		});
	}
}
