/*
 * Switches the friends list leaderboard to this stat when Selected is received.
 */
using UnityEngine;

public class ChangeLeaderboardOnSelection : MonoBehaviour {
	public StatNames stat;
	public FriendsList friendsList;

	void Selected()
	{
		friendsList.LeaderboardStat = stat;
	}
}
