/*
 * Opens url with Application.OpenURL once a click wins click focus.
 */
using UnityEngine;

public class GoToWebLink : MonoBehaviour {
	public string url;
	
	void OnClick() {
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}

		Application.OpenURL(url);
	}
}
