/*
 * Hides this object when the current mode is listed in invalidModes, then repositions whichever
 * layout is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FilterByMode : MonoBehaviour 
{
	public GameFlowController.GameModeType[] invalidModes;
	public UITable myTable;
	public UIGrid myGrid;
	
	void OnEnable()
	{
		StartCoroutine("Filter");
	}
	
	private IEnumerator Filter()
	{				
		// Waits one frame, so the mode check runs on the frame after enabling.
		yield return null;
		
		for (int x = 0; x < invalidModes.Length; x++)
		{
			if (GameFlowController.GetInstance().GetGameMode == invalidModes[x])
			{
				Utils.SetActiveRecursively(gameObject, false);
				break;
			}
		}
		// The table takes priority; the grid is used only when no table is assigned.
		if (myTable != null) { myTable.Reposition();  }
		else if (myGrid != null){ myGrid.Reposition(); }
	}
}
