using UnityEngine;

/// <summary>
/// The parts of a notification that UnlockManager fills in: texts, the icon for each kind of
/// unlock, the equip and try-it-now buttons, and the button message.
/// </summary>
public class NotificationParams : MonoBehaviour
{
	public UILabel title;
	public UILabel popUpDescription;
	public UILabel popUpDescriptionDetail;
	public UISprite icon;
	public UISprite iconMalwear;
	public UITexture iconModeLevel;
	public GameObject equipObject;
	public GameObject switchNowObject;
	public NotificationMessage message;
	
	/// <summary>
	/// Blanks both descriptions, for popups that tell everything with their picture.
	/// </summary>
	public void HideText()
	{
		popUpDescription.text = string.Empty;
		popUpDescriptionDetail.text = string.Empty;
	}
}
