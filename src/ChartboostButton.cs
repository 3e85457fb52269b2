/*
 * A button that shows an interstitial ad when one is loaded. It pushes houseAdMenu instead when no
 * ad is loaded or the ad reports that it was not shown.
 */
using UnityEngine;

public class ChartboostButton : MonoBehaviour 
{
	public enum ChartboostAction
	{
		Interstitial = 0,
	};
	public ChartboostAction action;

	public GameObject houseAdMenu;				// should be the MoreGamesMenu

	float timer;
	static readonly float timerInc = 5f;

	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}

		// timer holds the earliest Time.time at which the next click acts, and it starts at 0; a
		// click at t=12 sets it to 17.
		if (timer < Time.time)
		{
			switch (action)
			{
				case ChartboostAction.Interstitial:
				{
					if (ChartboostInterface.GetInstance().InterstitialLoaded())
					{
						ChartboostInterface.GetInstance().ShowInterstitial(delegate(bool interstitialShown) {
							// The callback can arrive later, so it rechecks that this object is
							// still active and that a menu change is allowed.
							if (!interstitialShown && gameObject.activeInHierarchy && GameFlowController.GetInstance().CanChangeMenu && !GameFlowController.GetInstance().PopupShowing)
							{
								GameFlowController.GetInstance().PushMenu(houseAdMenu, null, null);
							}
						});
					}
					else
					{
						if (GameFlowController.GetInstance().CanChangeMenu && !GameFlowController.GetInstance().PopupShowing)
						{
							GameFlowController.GetInstance().PushMenu(houseAdMenu, null, null);
						}
					}
				}
				break;
			}
			timer = timerInc + Time.time;
		}
	}
}
