/*
 * Builds a bar of one divot per upgrade cost slot for stat under upgradeBarAnchor and lays the
 * divots out with its UIGrid. It marks the purchased upgrade level by playing the TweenColor of
 * that many divots with forward set to false, counting from the end of the list. Start builds the
 * bar once, and later enables only replay the marking for the current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowUpgradeLevel : MonoBehaviour 
{
    public GameObject upgradeBarEmpty;
    public GameObject upgradeBarAnchor;
    public TransactionalNames stat;

    private StoreManager storeManager;
    private int numberOfCostSlots;
    private long upgradeLevel;

    private UIGrid upgradeBarAnchorGrid;

    private List<GameObject> upgradeDivotsList = new List<GameObject>();
	
	private bool init;
	
    void Start () 
    {
		init = false;
        storeManager = StoreManager.GetInstance();
        upgradeLevel = storeManager.GetUpgradeLevel(stat);
        numberOfCostSlots = storeManager.GetNumberUpgradeCosts(stat);

        for (int i = 0; i < numberOfCostSlots; ++i)
        {
            GameObject divot = NGUITools.AddChild(upgradeBarAnchor, upgradeBarEmpty);
            divot.transform.localScale = new Vector3(15f, 15f, 1f);
            upgradeDivotsList.Add(divot);
        }
        
        upgradeBarAnchorGrid = upgradeBarAnchor.GetComponent<UIGrid>();
        upgradeBarAnchorGrid.Reposition();

        for (int i = 0; i < upgradeLevel; ++i)
        {
            // Marking runs from the last divot backwards: 5 slots at level 2 marks indices 4 and
            // 3.
            upgradeDivotsList[(upgradeDivotsList.Count-1) - i].GetComponent<TweenColor>().Play(false);
        }

		upgradeBarAnchorGrid.Reposition();

		init = true;
	}


    void OnEnable()
    {
		if (init)
        {
	        if (storeManager == null)
	        {
	            storeManager = StoreManager.GetInstance();
	        }

	        upgradeLevel = storeManager.GetUpgradeLevel(stat);
			
	        // Guards against a bar that Start built with no slots.
	        if (upgradeDivotsList.Count > 0)
	        {
		        for (int i = 0; i < upgradeLevel; ++i)
		        {
		            upgradeDivotsList[(upgradeDivotsList.Count-1) - i].GetComponent<TweenColor>().Play(false);
		        }
			}
		}		
    }
}
