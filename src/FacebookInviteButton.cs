/*
 * Invite button whose friend ID is set by code; clicks do nothing until an ID has been assigned.
 */
using UnityEngine;

public class FacebookInviteButton : MonoBehaviour 
{
	private string facebookID;
	
	public string FacebookID
	{
		set
		{
			facebookID = value;
		}
	}
	
	void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)){ return; }
		if (facebookID != null)
		{
			FacebookInterface.GetInstance().InviteFriend(facebookID);
			// Counted after the invite request is made, whatever its outcome.
			Statistics.GetInstance().RecordAdditive(StatNames.NumberOfPeopleInvited, 1);
		}
	}
}
