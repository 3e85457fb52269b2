using UnityEngine;

/// <summary>
/// The continue button of the tutorial text screen: a tap shows the word balloon's next line, and
/// a tap once the last line is showing ends the tutorial phase. It registers itself with the
/// screen's skip button, which calls CleanUp when the tutorial is stopped.
/// </summary>
public class TutorialTextScript : MonoBehaviour
{
	public WordBalloonController wordBalloon;
	public StopTutorial stopTutorial;

	void OnEnable()
	{
		stopTutorial.SetTutorialScript( this );
	}

	void OnClick()
	{
		if( !ClickFocusManager.GetInstance().ProposeClick( gameObject.collider ) )
		{
			return;
		}

		// Taps during the transition that follows a completed phase are ignored.
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		if( gameFlowController.CanChangeMenu )
		{
			if( wordBalloon.AllTextShown )
			{
				gameFlowController.TutorialPhaseComplete();
			}
			else
			{
				wordBalloon.ManualAdvance();
			}
		}
	}

	public void CleanUp()
	{
		wordBalloon.TextSequence = new string[0];
	}
}
