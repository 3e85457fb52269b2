/*
 * Holds row data that a leaderboard entry sets through write-only properties. On a focused click
 * it pushes the info popup, and the push callback sets up the popup's bar graph with the user ID,
 * mode name, friend rank and friend Facebook ID.
 */
using UnityEngine;

public class LeaderboardInfoButton : MonoBehaviour
{

	private string userID;
	private StatNames mode;
	/// <summary>
	/// Stays 0 unless FriendGameRank is set.
	/// </summary>
	private long friendGameRank = 0;
	private string myFacebookID;
	private string friendFacebookID;
	
	
	public string UserID
	{
		set
		{
			userID = value;
		}
	}

	public string FriendFacebookID
	{
		set
		{
			friendFacebookID = value;
		}
	}
	
	public StatNames Mode
	{
		set
		{
			mode = value;
		}
	}

	public long FriendGameRank
	{
		set
		{
			friendGameRank = value;
		}
	}
	
	
	private void OnClick ()
	{	
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}

		GameObject infoPanel = GameFlowController.GetInstance().leaderboardInfoPopup;		
		GameFlowController.GetInstance().PushMenu(infoPanel, delegate {
			string modeName = Statistics.StatNamesToString(mode);
			infoPanel.GetComponentInChildren<BarGraph>().Setup(userID, modeName, friendGameRank, friendFacebookID);
		}, null);			
	}
}
