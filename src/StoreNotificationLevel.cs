/*
 * On an accepted click, copies the game flow's current notification level into
 * backButtonNotification and logs it.
 */
using UnityEngine;

public class StoreNotificationLevel : MonoBehaviour
{
    private GameFlowController.NotificationLevel level;

    public SetNotificationLevel backButtonNotification;
    
    void OnClick()
    {
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
        {
            return;
        }
        
        // Read at click time, so later changes are not copied.
        level = GameFlowController.GetInstance().NotificationsAllowed;
        backButtonNotification.level = level;
        Logger.Log("storing " + level);
    }
}
