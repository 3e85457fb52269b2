/*
 * On click, if the focus manager accepts this collider, stops the tutorial and cleans up the
 * script passed earlier to SetTutorialScript.
 */
using UnityEngine;

public class StopTutorial : MonoBehaviour 
{
	TutorialTextScript tutScript;

	public void SetTutorialScript(TutorialTextScript script)
	{
		Logger.Log (script + " vas is dat");
		tutScript = script;
		Logger.Log (tutScript + " tutscript from " + script);
	}

	void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
		}

		GameFlowController.GetInstance().StopTutorial();
		tutScript.CleanUp();
	}
}
