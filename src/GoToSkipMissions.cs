/*
 * On a focused click with no popup showing, pushes the skip-mission popup, then gives its button
 * the mission ID and the requirements screen.
 */
using UnityEngine;

public class GoToSkipMissions : MonoBehaviour
{

	public SkipMissionButton skipMissionButton;

	public int missionID;

	public GameObject menuSkipMission;

	public MissionRequirementsScreen missionReqScreen;

	private void OnClick()
	{
		
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		if(!GameFlowController.GetInstance().PopupShowing) {
			GameFlowController.GetInstance().PushPopupMenu(menuSkipMission);
			skipMissionButton.SetMission(missionID);
			skipMissionButton.SetMissionReqScreen(missionReqScreen);
		}
		
	}
}
