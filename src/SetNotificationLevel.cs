using UnityEngine;

/// <summary>
/// Sets which notifications may show while this screen is up, each time it is shown.
/// </summary>
public class SetNotificationLevel : MonoBehaviour
{
	public GameFlowController.NotificationLevel level = GameFlowController.NotificationLevel.Everything;
	
	private void OnEnable()
	{
		GameFlowController.GetInstance().NotificationsAllowed = level;
	}
}
