/*
 * On an accepted click, while enabled and with no popup already showing, pushes requirementsScreen
 * as a popup. It then passes this item's lock, title, stat, store and purchase settings to the
 * UpgradeEarlyButton found under that screen.
 */
using UnityEngine;

public class ShowUnlockRequirementsScreen : MonoBehaviour 
{
    public BooleanStore.BooleanName lockedItem;
    public GameObject requirementsScreen;

    public TransactionalNames stat;  // used for checking level number for missions
    public TransactionalNames boughtItemStat;

    public bool showRequirementsTitle;

    public bool hideIfGoingToStore;

    void OnClick()
    {
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
        {
            return;
        }

        if (enabled && !GameFlowController.GetInstance().PopupShowing)
        {
            // The popup is pushed first, and the button is configured afterwards.
            GameFlowController.GetInstance().PushPopupMenu(requirementsScreen);
            UpgradeEarlyButton upgradeEarlyButton = requirementsScreen.GetComponentInChildren<UpgradeEarlyButton>();
            upgradeEarlyButton.SetLockedObject(lockedItem, showRequirementsTitle, stat, hideIfGoingToStore, boughtItemStat);
        }
    }
}
