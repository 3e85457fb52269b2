/*
 * Click handler that, in debug builds only, adds an anonymous purchase transaction for the chosen
 * stat.
 */
using UnityEngine;

public class DebugAddTransaction : MonoBehaviour 
{
	public TransactionalNames stat;
	public  int amount;
	
	void OnClick()
	{
		// The click is ignored unless ClickFocusManager accepts it for this collider.
		if(!ClickFocusManager.GetInstance().ProposeClick(collider)){ return; }
		if(Debug.isDebugBuild)
		{
			Statistics.GetInstance().AddAnonymousPurchaseTransaction(stat, amount);
		}
	}
}
