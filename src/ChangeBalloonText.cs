using UnityEngine;

/// <summary>
/// Calls a function within the target object via SendMessage, with the defined menu type
/// </summary>
public class ChangeBalloonText : MonoBehaviour
{
	/// <summary>
	/// MenuType to be used
	/// </summary>
	public WordBalloonController.MenuType menuType;
	/// <summary>
	/// Target object. We will SendMessage to this object
	/// </summary>
	public GameObject target;
	/// <summary>
	/// Function to call in the target object
	/// </summary>
	public string functionName;

	/// <summary>
	/// Handles the OnClick event
	/// </summary>
	public void OnClick()
	{
		// Clicks dropped by the shared click filter send no message.
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}
		
		// DontRequireReceiver means a target without the named method gets no error.
		target.SendMessage(functionName, menuType, SendMessageOptions.DontRequireReceiver);
	}
}
