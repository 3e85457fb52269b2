/*
 * Checks Tapjoy for earned coins at startup and whenever the app resumes. Each poll waits for the
 * backend's first state sync, asks Tapjoy to refresh, and waits three seconds. If the player can
 * be interrupted, it credits the coins, clears them on the Tapjoy side and shows a dialog.
 * pollInProgress makes an overlapping poll exit at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class TapjoyManager : MonoBehaviour
{
    public BackendInterface backend;

    bool pollInProgress;
	
    void Start()
    {
        TapjoyRefresh();
    }

    void TapjoyRefresh()
    {
        StartCoroutine(PollTapjoy());
    }

    void OnApplicationPause(bool pause)
    {
        if(pause == false)
        {
            TapjoyRefresh();
        }
    }

    IEnumerator PollTapjoy()
    {
        if (!pollInProgress)
        {
            pollInProgress = true;

            // Coins are not read until the backend's first state sync has finished.
            yield return StartCoroutine(backend.WaitForFirstStateSync());

            GameFlowController gameFlow = GameFlowController.GetInstance();
            Puzzle puzzle = Puzzle.GetPuzzle();

            ExternalInterface.Instance.TapjoyRefresh();

            yield return new WaitForSeconds(3.0f);

            // Coins are credited only with all notifications allowed, no tutorial and no game
            // running. Otherwise nothing is cleared, and the coins wait for the next poll.
            if (gameFlow.NotificationsAllowed == GameFlowController.NotificationLevel.Everything && !gameFlow.TutorialRunning && !puzzle.GameInProgress)
            {
				int coins = ExternalInterface.Instance.TapjoyCoinsEarned();
				if (coins > 0)
				{
					Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.CoinCount, coins);
					
					// Clearing happens right after the coins are added to the balance, so the same
					// coins are not credited on the next poll.
					ExternalInterface.Instance.TapjoyClear();
					
					Localization loc = Localization.instance;
					string message = loc.Get("TapjoyEarnedCoinsDialog");
					message = String.Format (message, Utils.FormatNumber(coins));
					
					ConfirmationDialog.GetInstance().Show(message,
								loc.Get("TapjoyEarnedCoinsDialogAccept"), null,
								null);
				}
            }

            pollInProgress = false;
        }
    }
}
