/*
 * On enable, hides this object unless it matches the last mode played, then repositions the table.
 */
using UnityEngine;

public class FilterByLastMode : MonoBehaviour 
{
    public GameFlowController.GameModeType gameMode;
	public UITable myTable;
	void OnEnable()
	{
		long lastMode =  Statistics.GetInstance().GetLong(StatNames.LastGameModePlayed);
		
		if (lastMode != (int)gameMode)
		{
			// Deactivates this object and its children; the table is repositioned either way.
			Utils.SetActiveRecursively(gameObject, false);
		}
		myTable.Reposition();
	}
}
