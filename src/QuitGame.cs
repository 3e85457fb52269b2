/*
 * When Escape is released while the main menu is the top menu, asks for confirmation in a dialog
 * and quits the application only if the player accepts.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour {

	public GameObject mainMenuRoot;
	
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
        {
			if (GameFlowController.GetInstance().IsMenuCurrentTop(mainMenuRoot))
			{
				Localization loc = Localization.instance;
				ConfirmationDialog.GetInstance().Show(loc.Get("QuitGameDialog"), loc.Get ("QuitGameDialogAccept"), loc.Get ("QuitGameDialogReject"),
					delegate (bool accepted){
					if (accepted)
					{
						Application.Quit ();
					}});
			}
		}
	}
}
