/*
 * Opens the Tapjoy offers when clicked, once the click focus manager grants the click.
 */
using UnityEngine;

public class TapjoyButton : MonoBehaviour
{
	private void OnClick() {
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		ExternalInterface.Instance.TapjoyShowOffers();
	}
}
