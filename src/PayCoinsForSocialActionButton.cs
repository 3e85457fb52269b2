/*
 * Rewards a social action with coins. A click makes the chosen external social call and records a
 * purchase of the stat that pays coinPayout into the coin count. It then logs the event and, two
 * seconds later, shows a confirmation and reapplies the store filter.
 */
using UnityEngine;
using System.Collections;

public class PayCoinsForSocialActionButton : MonoBehaviour
{
	public enum ActionType { FacebookLike, TwitterFollow, GooglePlus1 };
	public ActionType action;
	public TransactionalNames stat;
	public int coinPayout;
	
	public void OnClick()
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
		}

		switch (action)
		{
		case ActionType.FacebookLike:
			ExternalInterface.Instance.FacebookLike();
			break;
		case ActionType.TwitterFollow:
			ExternalInterface.Instance.TwitterFollow();
			break;
		case ActionType.GooglePlus1:
			ExternalInterface.Instance.GooglePlus1();
			break;
		}
		
		// Coins are granted as soon as the external call has been made; the code does not wait for
		// a result from it.
		Statistics.GetInstance().AddPurchaseTransaction(stat, 1, TransactionalNames.CoinCount, coinPayout);
		Analytics.LogEventWithValue("FREE COINS: " + stat, 1);

		StartCoroutine(ReportSuccess());
	}
	
	IEnumerator ReportSuccess()
	{
		// Real time is used, so the two-second wait still passes when the game's time scale is
		// zero.
		float time = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup < time + 2f)
		{
			yield return null;
		}
		
		Localization loc = Localization.instance;
		string message = loc.Get("SocialEarnedCoinsDialog");
		// The localized text takes the formatted payout as its first placeholder.
		message = string.Format(message, Utils.FormatNumber(coinPayout));
		ConfirmationDialog.GetInstance().Show(message,
		                                      loc.Get("SocialEarnedCoinsDialogAccept"), null, null);
		
		StoreSelectionManager.GetInstance().ApplyFilter();
	}
	
}
