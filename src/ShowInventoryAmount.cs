/*
 * Shows the inventory count of statCount as an x-prefixed number and runs a bounce tween only
 * while the count is zero.
 */
using UnityEngine;

public class ShowInventoryAmount : MonoBehaviour 
{
    public TransactionalNames stat;
    public TransactionalNames statCount; // number of that item in inventory
    public UILabel amount;
    private bool init = false;

    public TweenPosition bounceWhenZero;

    void Start ()
    {
        init = false;
        ShowAmount();
        init = true;
    }

    void OnEnable()
    {
        // Skipped before Start has run, since Start does the first display itself; later enables
        // refresh the count.
        if (init)
        {
            ShowAmount();
        }
    }

    void ShowAmount()
    {
        long amt = Statistics.GetInstance().GetTransactional(statCount);
     
        if (amt == 0)
        {
            amount.text = "x0";
            if (bounceWhenZero)
            {
                bounceWhenZero.enabled = true;
            }
        }
        else
        {
            amount.text = "x" + Utils.FormatNumber(amt);
            if (bounceWhenZero)
            {
                bounceWhenZero.enabled = false;
                // Snapped to its end position so that stopping the bounce does not leave the label
                // offset.
                bounceWhenZero.position = bounceWhenZero.to;
            }
        }

    }

}
