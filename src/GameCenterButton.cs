/*
 * Destroys its own GameObject on Awake. While it exists, a click that wins click focus opens the
 * platform leaderboard for the current game mode.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour {
	private void Awake() {
		Destroy(gameObject);
	}

	private void OnClick() {
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		ExternalInterface.Instance.ShowPlatformLeaderboard(GameFlowController.GetInstance().GameMode);
	}
}
