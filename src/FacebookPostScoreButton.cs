/*
 * Posts the last game's score together with its mode to Facebook.
 */
using UnityEngine;

public class FacebookPostScoreButton : MonoBehaviour 
{
	void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)){ return; }
		// The mode is stored as a long and cast back to GameModeType.
		GameFlowController.GameModeType gameMode = (GameFlowController.GameModeType) Statistics.GetInstance().GetLong(StatNames.LastGameModePlayed);
		FacebookInterface.GetInstance().PostScore(Statistics.GetInstance().GetLong(StatNames.LastGameScore), gameMode);
	}
}
