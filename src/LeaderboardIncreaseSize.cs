/*
 * Toggles a leaderboard panel between its original clip range and an extended one. The friends
 * list is resized to the range's height (w) on each toggle.
 */
using UnityEngine;

public class LeaderboardIncreaseSize : MonoBehaviour
{
    public UIPanel      leaderboardPanel;
    public FriendsList  friendsList;
    public Vector4      extendedSize;
    
    bool                toggled;
    /// <summary>
    /// started stops OnEnable, which runs before Start on first enable, from acting before oldSize
    /// is captured.
    /// </summary>
    bool                started;
    Vector4             oldSize;
    
    void Start()
    {
        oldSize = leaderboardPanel.clipRange;
        
        started = true;
    }
    
    void OnEnable()
    {
        // Re-enabling while extended sends OnClick, which switches back to the original size.
        if (started && toggled)
        {
            gameObject.SendMessage("OnClick");
        }
    }
    
    void OnClick()
    {
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
        {
            return;
        }

        if (!toggled)
        {
            leaderboardPanel.clipRange = extendedSize;
            friendsList.ChangeHeight(extendedSize.w);
        }
        else
        {
            leaderboardPanel.clipRange = oldSize;
            friendsList.ChangeHeight(oldSize.w);
        }

        toggled = !toggled;
    }
}
