/*
 * Closes the rewards dialog on a click or on Escape. It creates new missions, tells the game flow
 * to close the rewards and deactivates this object.
 */
using UnityEngine;

public class CloseRewards : MonoBehaviour 
{
	public GameObject parentMenu;
	
	void Awake()
	{
		Logger.Assert(parentMenu != null, "CloseRewards must have a parent dialog set!");
	}
	
	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}
		DoCloseRewards();
	}

	private void Update()
	{
		// Escape only acts while parentMenu is the top menu.
		if (Input.GetKeyUp(KeyCode.Escape) && GameFlowController.GetInstance().IsMenuCurrentTop(parentMenu))
		{
			DoCloseRewards();
		}
	}

	private void DoCloseRewards()
	{
		MissionManager.GetInstance().CreateNewMissions();
		GameFlowController.GetInstance().CloseRewards();
		Utils.SetActiveRecursively(this.gameObject, false);
	}
}
