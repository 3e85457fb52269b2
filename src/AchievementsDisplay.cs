using UnityEngine;

/// <summary>
/// Fills the achievements list, when first shown, with one item per unlock worth achievement
/// points.
/// </summary>
public class AchievementsDisplay : MonoBehaviour
{
	public GameObject itemPrefab;
	public UIGrid grid;

	void Start()
	{
		UnlockObject[] unlocks = UnlockManager.GetInstance().unlocks;
		for( int i = 0; i < unlocks.Length; i++ )
		{
			if( unlocks[i].unlockParameters[0].achievementWorth > 0 )
			{
				GameObject item = NGUITools.AddChild( grid.gameObject, itemPrefab );
				item.GetComponent<AchievementSelectItem>().achievement = unlocks[i].unlock;
			}
		}
		grid.repositionNow = true;
	}
}
