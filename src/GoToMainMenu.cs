/*
 * Returns to the main menu on a focused click, or on Escape when acceptBackButton is set and
 * parentMenu is the top menu. With showInterstitial set and an interstitial loaded, the move waits
 * for the ad callback.
 */
using UnityEngine;

public class GoToMainMenu : MonoBehaviour
{
    public bool acceptBackButton = false;
    public bool showInterstitial = false;
    public GameObject parentMenu;

    private void OnClick()
    {
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
            return;
        }

        Go();
    }

    private void Update()
    {
        if (this.acceptBackButton && Input.GetKeyUp(KeyCode.Escape) && GameFlowController.GetInstance().IsMenuCurrentTop(this.parentMenu)) {
            
            Go();
        }
    }

    private void Go() {
        if(this.showInterstitial && ChartboostInterface.GetInstance().InterstitialLoaded()) {
            ChartboostInterface.GetInstance().ShowInterstitial (
                delegate (bool showedInterstitial) {
                    GameFlowController.GetInstance().GoToMainMenu();
                }
            );
        } else {
            GameFlowController.GetInstance().GoToMainMenu();
        }

    }    
}
