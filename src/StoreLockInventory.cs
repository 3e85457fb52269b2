/*
 * Each time this object is enabled, hides the lock objects if the store reports an upgrade level
 * above zero for the stat.
 */
using UnityEngine;

public class StoreLockInventory : MonoBehaviour 
{
	public GameObject lockRoot;
	public TransactionalNames stat;
    private StoreManager storeManager;

	void OnEnable()
	{
        storeManager = StoreManager.GetInstance();
        if (storeManager.GetUpgradeLevel(stat) > 0)
        {
            Utils.SetActiveRecursively(lockRoot, false);
        }
	}
}
