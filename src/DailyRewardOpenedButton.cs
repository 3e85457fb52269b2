/*
 * On click, runs the reward's ShowPresent coroutine on this button's component.
 */
using UnityEngine;

public class DailyRewardOpenedButton : MonoBehaviour 
{
	public GetDailyRewardParams paramManager;
	
	void OnClick()
	{
		StartCoroutine(paramManager.ShowPresent());
	}
}
