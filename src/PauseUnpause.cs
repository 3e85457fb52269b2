/*
 * Opens or closes the pause menu, chosen per instance by the action field, from a click, the
 * Escape key or the application being paused. All three routes end in OnClick, which only acts
 * during a running game outside the tutorial while the menu may change.
 */
using UnityEngine;
using System;

public class PauseUnpause : MonoBehaviour
{
	public enum Action { Pause, Unpause };
	public Action action;
	void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
		}
		
		if(Puzzle.GetPuzzle().GameInProgress && !GameFlowController.GetInstance().TutorialRunning && GameFlowController.GetInstance().CanChangeMenu)
		{
			GameFlowController gameFlow=GameFlowController.GetInstance();
			// Each instance handles one direction, and only when the pause menu's current state
			// lets that direction happen.
			if(action==Action.Pause && !gameFlow.IsPauseShowing())
			{
				gameFlow.GoToPauseMenu(null);
			}
			else if(action==Action.Unpause && gameFlow.IsPauseShowing())
			{
				gameFlow.ClosePauseMenu();
			}
		}
	}

	void OnApplicationPause(bool appPause)
	{
		GameFlowController gameFlow=GameFlowController.GetInstance();
		
		// Only the Pause instance reacts when the app goes to the background, and not during a
		// transition or while a popup is showing.
		if(appPause && action==Action.Pause && !gameFlow.IsPauseShowing()
		   && Puzzle.GetPuzzle().GameInProgress && !gameFlow.TutorialRunning
		   && !gameFlow.Transition.TransitionInProgress && !gameFlow.PopupShowing)
		{
			OnClick();
		}
	}
	
	void Update()
	{
		GameFlowController gameFlow=GameFlowController.GetInstance();
		if(Input.GetKeyUp(KeyCode.Escape) && Puzzle.GetPuzzle().GameInProgress && !gameFlow.TutorialRunning
			&& !gameFlow.Transition.TransitionInProgress && GameFlowController.GetInstance().CanChangeMenu)
		{
			// Escape opens the menu through the Pause instance when no popup shows, and closes it
			// through the Unpause instance when it is open.
			if((action==Action.Pause && !gameFlow.IsPauseShowing() && !gameFlow.PopupShowing)
			   || (action==Action.Unpause && gameFlow.IsPauseShowing()))
			{
				OnClick();
			}
		}		
	}
}
