/*
 * Equips the wear passed to SetUp when clicked, then dismisses an open unlock notification, or, if
 * there is none, creates new missions and closes the rewards screen.
 */
using UnityEngine;

public class MalwearEquipHotkey : MonoBehaviour
{
    private MalWearManager.MalWearNames wearName;
    private MalWearManager malWearManager;

    private void Start()
    {
        malWearManager = MalWearManager.GetInstance();
    }

    public void SetUp(MalWearManager.MalWearNames myName)
    {
        // Until this is called, wearName holds the enum's default value.
        wearName = myName;
    }

    private void OnClick()
    {
        if (!ClickFocusManager.GetInstance ().ProposeClick (this.gameObject.collider)){return;}
        
        malWearManager.PlayChangeAnimation(wearName);

        // Only one of the two is handled per click, and the notification comes first.
        if (UnlockManager.GetInstance().NotificationVisible)
        {
            UnlockManager.GetInstance().AcknowledgedNotification();
        }
        else if (GameFlowController.GetInstance().RewardsActive())
        {
            MissionManager.GetInstance().CreateNewMissions();
            GameFlowController.GetInstance().CloseRewards();
        }

    }
}
