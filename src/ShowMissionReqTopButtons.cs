/*
 * On a click the ClickFocusManager accepts, tells the assigned mission requirements screen to show
 * its top buttons.
 */
using UnityEngine;

public class ShowMissionReqTopButtons : MonoBehaviour
{
    public MissionRequirementsScreen missionReq;
    
    void OnClick()
    {
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
        }

        missionReq.ShowTopButtons();
    }
}
