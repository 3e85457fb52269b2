/*
 * When selected, fills instructionsLabel with the unlock instructions for lockedItem. If
 * requirementForShowingText is set and statToBeCompletedBeforeShowing is still false, it shows the
 * localized RequirementsUnknown text instead.
 */
using UnityEngine;

public class ShowUnlockRequirements : MonoBehaviour 
{
    public BooleanStore.BooleanName lockedItem;
    public UILabel instructionsLabel;

    public TransactionalNames stat;

	public bool requirementForShowingText;
	public BooleanStore.BooleanName statToBeCompletedBeforeShowing;

    void Selected()
    {
		if (!requirementForShowingText)
		{
        	ShowRequirements();		
		}
		else
		{
			if (BooleanStore.GetInstance().Get(statToBeCompletedBeforeShowing))
			{
	        	ShowRequirements();		
			}
			else
			{
				instructionsLabel.text = Localization.instance.Get("RequirementsUnknown");
			}
			
		}
    	
    }

    void ShowRequirements()
    {
        string unlockInstructions = string.Empty;
        float progress = 0;
        bool any = false;

        // Only the instruction text for unlock index 0 is used; progress and any are discarded.
        UnlockManager.GetInstance().GetInstructionsForUnlock(lockedItem, 0, out unlockInstructions, out progress, out any);
        instructionsLabel.text = unlockInstructions;
    }


}
