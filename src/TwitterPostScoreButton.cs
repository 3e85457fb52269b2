/*
 * Posts the last game's score and mode to Twitter on click. Both values are read from Statistics,
 * inserted into the localized tweet text, stripped of split markers, and handed to the external
 * interface.
 */
using UnityEngine;

public class TwitterPostScoreButton : MonoBehaviour {
	private void OnClick() { 
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		GameFlowController.GameModeType gameMode = (GameFlowController.GameModeType)Statistics.GetInstance().GetLong(StatNames.LastGameModePlayed);

		long score =  Statistics.GetInstance().GetLong(StatNames.LastGameScore);
		
		
		string raw = Localization.instance.Get("TwitterScoreTweet");
		
		string formattedText = Utils.StripSplitMarkers(string.Format(raw, Utils.FormatNumber(score), GameFlowController.GetModeString(gameMode)));

		ExternalInterface.Instance.TwitterSendTweet(formattedText);
	}
}
