/*
 * Shows an achieved/total count of achievement worth, summed over the AchievementSelectItem
 * children of achievementList and refreshed on each enable after a short delay.
 */
using UnityEngine;
using System.Collections;

public class ShowNumberOfAchievements : MonoBehaviour
{
	private UILabel text;
	public GameObject achievementList;
	private AchievementSelectItem[] achievementItems;
	private int totalNum;
	private int numAchieved;
  	
  
  	void OnEnable()
  	{
		text = GetComponent<UILabel>();
		// The placeholder stays until the coroutine finishes, 0.1 s later.
		text.text = "?/?";
		StartCoroutine("ShowAchievements");
  	}
  
  	IEnumerator ShowAchievements()
  	{
   	//wait for Achievement objects to populate
		yield return new WaitForSeconds(0.1f);
		totalNum = 0;
		numAchieved = 0;
		achievementItems = achievementList.GetComponentsInChildren<AchievementSelectItem>();
		foreach (AchievementSelectItem item in achievementItems)
		{
			// Sums worth, not item count: items worth 2 and 3 with only the first complete give
			// 2/5.
			totalNum += item.GetWorth();
			if (item.GetCompletion())
			{
				numAchieved += item.GetWorth();
			}
		}
		text.text = numAchieved + "/" + totalNum;
	}
}
