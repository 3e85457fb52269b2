/*
 * Drives one entry of a scrolling select list. Update works out once after each enable whether the
 * entry is unlocked, reading a BooleanStore flag when a lock object is set, and shows either the
 * lock object or the selection animation. Selected then fills the title and description labels,
 * showing unlock instructions instead while locked. It also swaps between the live and disabled
 * next buttons and calls ApplySelection only when the entry is available. Subclasses override
 * ApplySelection, ClearSelection, Selected and OnEnable, and Deselected stops the animation and
 * hands off to ClearSelection.
 */
using UnityEngine;

/// <summary>
/// Base class for selectable items in the select screens.
/// </summary>
public class SetupSelectItem : MonoBehaviour
{
    public Animation selectedAnimation;
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public string title;
    public string description;
    public GameObject lockObject;
    public bool ignoreLockFlag;
    public BooleanStore.BooleanName lockFlag;
    public ScrollingPanel scrollingPanel;
    public GameObject nextButton;
    public GameObject disabledNextButton;
    public bool forceNextButtonDisabled = false;

    /// <summary>
    /// Only set in Update, so before the first Update after enabling it still holds the earlier
    /// value, which is false at first.
    /// </summary>
    protected bool unlocked = false;
    /// <summary>
    /// Starts true so the first Update computes the lock state, and OnEnable sets it again so each
    /// re-enable recomputes it.
    /// </summary>
    protected bool dirty = true;

    /// <summary>
    /// True if it is currently available to be selected (unlocked and not disabled)
    /// </summary>
    protected bool Available
    {
        get
        {
            return (unlocked && !forceNextButtonDisabled);
        }
    }
    
    protected virtual void Selected()
    {
        if (selectedAnimation)
        {
            selectedAnimation.Play();  
        }
        
        if(titleLabel)
        {
            titleLabel.text = Localization.instance.Get(title);
        }
        
        if(descriptionLabel)
        {
            // When the lock flag is honoured and the item is locked, the label shows instruction
            // text from UnlockManager for unlock index 0, and the progress and any outputs are
            // discarded.
            if (!unlocked && !ignoreLockFlag)
            {
                string unlockInstructions = string.Empty;
                float progress = 0;
                bool any = false;

                UnlockManager.GetInstance().GetInstructionsForUnlock(lockFlag, 0, out unlockInstructions, out progress, out any);
                descriptionLabel.text = unlockInstructions;
            }
            else 
            {
                descriptionLabel.text = Localization.instance.Get(description);
            }
        }
        // Same test as !Available: a locked or force-disabled entry shows only the disabled next
        // button and skips ApplySelection.
        if (!unlocked || forceNextButtonDisabled)
        { 
            if (nextButton)
            {
                Utils.SetActiveRecursively(nextButton, false);
            }
            
            if (disabledNextButton)
            {
                Utils.SetActiveRecursively(disabledNextButton, true);
            }
        }
        else
        {
            if (nextButton)
            {
                Utils.SetActiveRecursively(nextButton, true);
            }
            
            if (disabledNextButton)
            {
                Utils.SetActiveRecursively(disabledNextButton, false);
            }
    
            ApplySelection();
        }
    }
    
    /// <summary>
    /// The setup metrics have been updated and this item is current.
    /// </summary>
    protected virtual void ApplySelection()
    {
        // Overridden by children
    }
    
    /// <summary>
    /// Clear any local selection. (Show another item info)
    /// </summary>
    protected virtual void ClearSelection()
    {
        // Overridden by children
    }

    private void Deselected()
    {
        if(selectedAnimation)
        {
            selectedAnimation.Stop();
        }

        ClearSelection();
    }


    protected virtual void OnClick()
    {
        // A click the ClickFocusManager rejects is dropped without selecting anything.
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
        {
            return;
        }

        SelectChild();
    }

    public void SelectChild()
    {
        if(scrollingPanel)
        {
            // Does nothing when no scrolling panel is assigned.
            scrollingPanel.SelectChild(gameObject, false);
        }
    }

    public virtual void OnEnable()
    {
        // Update the state of the control.
        dirty = true;
    }
    
    public virtual void Update()
    {
        if (dirty)
        {
            dirty = false;
            // Reset first, so an entry with a lock object and ignoreLockFlag set ends up with
            // unlocked false and a disabled next button, while Selected still shows the plain
            // description.
            unlocked = false;
            
            if (lockObject)
            {
                if (!ignoreLockFlag)
                {
           
                    unlocked = BooleanStore.GetInstance().Get(lockFlag);
                    if (!unlocked)
                    {
                        Utils.SetActiveRecursively(lockObject, true);
            
                        if (selectedAnimation)
                        {
                            Utils.SetActiveRecursively(selectedAnimation.gameObject, false);
                        }
                    }
                    else
                    {
                        Utils.SetActiveRecursively(lockObject, false); // hide lock object
    
                        if (selectedAnimation)
                        {
                            Utils.SetActiveRecursively(selectedAnimation.gameObject, true);
                        }
                     }
                }
            }
            else
            {
                // With no lock object the entry counts as unlocked whatever the flag holds.
                unlocked = true;
            }
        }
    }
}
