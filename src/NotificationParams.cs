// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class NotificationParams : MonoBehaviour { public UILabel title, popUpDescription, popUpDescriptionDetail; public UISprite icon, iconMalwear; public UITexture iconModeLevel; public GameObject equipObject, switchNowObject; public NotificationMessage message; public void HideText() {} }
