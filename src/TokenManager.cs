using UnityEngine;

/// <summary>
/// Gates menus behind tokens: with a token in hand it goes to the menu, spending the token when
/// asked; with none left it can send the player to the token store instead.
/// </summary>
public class TokenManager : MonoBehaviour
{
	public void GoToMenuWithToken(GameObject menu, bool spendToken, bool goToStoreWhenOut)
	{
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		// Nothing is spent unless the menu can change now.
		if (!gameFlowController.CanChangeMenu)
		{
			return;
		}
		
		if (Statistics.GetInstance().GetTransactional(TransactionalNames.TokenCount) > 0)
		{
			if (spendToken)
			{
				Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.TokenCount, -1);
			}
			gameFlowController.PushMenu(menu, null);
		}
		else if (goToStoreWhenOut)
		{
			gameFlowController.GoToTokens();
		}
	}
}
