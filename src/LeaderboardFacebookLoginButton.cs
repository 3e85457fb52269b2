/*
 * Toggles the friends list's Facebook login on a click that wins click focus.
 */
using UnityEngine;

public class LeaderboardFacebookLoginButton : MonoBehaviour {
	public FriendsList friendsList;

	public void OnClick() {
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}

		this.friendsList.ToggleFacebookLogin();
	}
}
