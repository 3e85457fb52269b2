/*
 * On enable, resolves each DeleteMe below this object, then asks any table, grid or cover-flow
 * panel found below it to lay out again.
 */
using UnityEngine;

public class DeleteFilter : MonoBehaviour 
{
	void OnEnable()
	{	
		{
			DeleteMe[] children = gameObject.GetComponentsInChildren<DeleteMe>();	
			for (int x = 0; x < children.Length; x++)
			{
				// Objects that stay lose their DeleteMe component, so later enables do not process
				// them again.
				if (children[x].ShouldDelete()){ Destroy(children[x].gameObject); }
				else
				{
					Destroy(children[x]);	
				}
			}
		}
		
		// Only the first UITable, UIGrid and CoverFlowPanel found below are refreshed.
		UITable table = gameObject.GetComponentInChildren<UITable>();
		if (table)
		{
			table.repositionNow = true;
		}
		
		UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
		if (grid)
		{
			grid.repositionNow = true;
		}

		// the items in a CoverFlowPanel also need to be refreshed
		CoverFlowPanel cfp = gameObject.GetComponentInChildren<CoverFlowPanel>();
		if (cfp)
		{
			cfp.ArrangeChildren();
		}
	}
}
