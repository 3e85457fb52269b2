/*
 * On a click the focus manager accepts, asks the friends list to refresh, passing true.
 */
using UnityEngine;

public class RefreshLeaderboardButton : MonoBehaviour
{
	public FriendsList friendsList;
	
	private void OnClick()
	{
		if (ClickFocusManager.GetInstance().ProposeClick(collider) == false)
			return;
		
		friendsList.Refresh(true);
	}
}
