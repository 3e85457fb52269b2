/*
 * A debug-only button, destroyed at start in other builds, that clears the backend game state,
 * removes wear and deletes the stored last game mode and area.
 */
using UnityEngine;

public class ResetGameStateButton : MonoBehaviour
{
	public BackendInterface backend;

	private void Start()
	{
		if (!Debug.isDebugBuild) 
			GameObject.Destroy (gameObject);
	}
	
	private void OnClick()
	{
		if (ClickFocusManager.GetInstance().ProposeClick(collider) == false)
			return;
		
		backend.ClearGameState();
		MalWearManager.GetInstance().RemoveWear();
		
		LocalStorage.Delete("lastGameMode");
		LocalStorage.Delete("lastArea");
	}
}
