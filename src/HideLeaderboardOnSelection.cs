/*
 * Clears the assigned friends list whenever the item receives the Selected message.
 */
using UnityEngine;

public class HideLeaderboardOnSelection : MonoBehaviour
{
	
	public FriendsList friendsList;
	
	private void Selected()
	{
		friendsList.Clear();
	}
	
}
