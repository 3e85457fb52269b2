/*
 * On each enable, destroys child items whose unlock is disabled for now and strips the marker from
 * the rest. It then has any child table, grid or cover-flow panel rearrange its children.
 */
using UnityEngine;

public class UnlockFilter : MonoBehaviour 
{
	void OnEnable()
	{
		FilterMeForNow[] filteredObjects = gameObject.GetComponentsInChildren<FilterMeForNow>();
		
		for(int i = 0; i < filteredObjects.Length; i++)
		{	
			if( UnlockManager.GetInstance().GetDisableForNow(filteredObjects[i].unlock) )
			{
				GameObject.Destroy(filteredObjects[i].gameObject);
			}
			else
			{
				// Only the marker component goes, so the item stays and is not checked on later
				// enables.
				GameObject.Destroy(filteredObjects[i]);
			}
		}
		
		UITable ourTable = gameObject.GetComponentInChildren<UITable>();
		
		if (ourTable)
		{
			ourTable.repositionNow = true;
		}
		
		UIGrid ourGrid = gameObject.GetComponentInChildren<UIGrid>();
		
		if (ourGrid)
		{
			ourGrid.repositionNow = true;
		}
		
		CoverFlowPanel ourFlow = gameObject.GetComponentInChildren<CoverFlowPanel>();
		
		if (ourFlow)
		{
			ourFlow.ArrangeChildren();
		}
		
	}
}
