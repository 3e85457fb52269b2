/*
 * Runs an in-game button that spends one stored freeze drop to switch the puzzle into freeze-drop
 * mode, with a countdown slider after which the button removes itself. A click either uses a drop
 * at once or, when none are left, opens the pause menu with a confirmation dialog offering to buy
 * more. The purchasePending flag links the two paths: while it is set, Update stops counting down,
 * and the next OnEnable tries to use a drop and then dismisses the button. The button is removed
 * by playing its scale tween backwards and then destroying its parent object.
 */
using UnityEngine;
using System.Collections;

public class BuyFreezeDrop : MonoBehaviour
{
    public UILabel amountOfDropsLabel;
    public float aliveTime;
    public TweenScale tween;
    public float delayAfterPressTime;
    public UISlider timeLeftSlider;
    public AudioClip activateSFX;

    float timer;
    bool purchasePending;

    void Start()
    {
        // Before the freeze-drop tutorial has been played, the timer is -1, so the button never
        // times out on its own.
        timer = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.FreezeDropTutorialPlayed) ? (Time.time + aliveTime) : -1f;

        long freezeDrops = Statistics.GetInstance().GetTransactional( TransactionalNames.FreezeDropCount );
        if ( freezeDrops > 0 )
        {
            // The "#,#" format gives an empty string for zero, which is why zero is written as a
            // literal "0".
            amountOfDropsLabel.text = freezeDrops.ToString( "#,#" );
        }
        else
        {
            amountOfDropsLabel.text = "0";
        }
        Logger.Log( freezeDrops + " how many drops I have" );
    }

    void Update()
    {
        if (!purchasePending)
        {
            // Once the timer has expired, it is reset to -1 so the removal coroutine starts only
            // once.
            if (timer > 0f && timer < Time.time)
            {
                timeLeftSlider.sliderValue = 0f;
                timer = -1f;
                StartCoroutine( Destroy() );
            }
            else
            {
                timeLeftSlider.sliderValue = ((timer - Time.time) / aliveTime);
            }
        }
    }

    /// <summary>
    /// Only acts after OnClick found no drops and set purchasePending. The button is then dismissed
    /// whether or not a drop could be used.
    /// </summary>
    void OnEnable()
    {
        if (purchasePending)
        {
            if (UseFreezeDrop())
            {
                long freezeDrops = Statistics.GetInstance().GetTransactional( TransactionalNames.FreezeDropCount );
                if (freezeDrops > 0)
                {
                    amountOfDropsLabel.text = freezeDrops.ToString( "#,#" );
                }
                else
                {
                    amountOfDropsLabel.text = "0";
                }
            }
            StartCoroutine( Destroy() );
        }
    }

    bool UseFreezeDrop()
    {
        bool success = false;
        long freezeDrops = Statistics.GetInstance().GetTransactional( TransactionalNames.FreezeDropCount );
        if (freezeDrops >= 1)
        {
            // Takes one drop off the count before the mode is switched on. When the count is below
            // 1, nothing changes and false is returned.
            Statistics.GetInstance().AddAnonymousPurchaseTransaction( TransactionalNames.FreezeDropCount, -1 );
            Puzzle.GetPuzzle().Rules.SetSpecialMode( SpecialMode.FreezeDrop, true );
            Puzzle.GetPuzzle().Score.StartFreezeDropMode();
            AudioDirector.GetDirector().PlayOneShot( activateSFX, true );
            success = true;
            Analytics.LogEventWithValue( Analytics.Event.FreezeDropsUsed, 1 );
        }
        return success;
    }

    IEnumerator Destroy()
    {
        tween.Play( false );
        yield return new WaitForSeconds( tween.duration );
        // Destroys the parent, which takes this button and its siblings with it.
        Destroy( transform.parent.gameObject );
    }

    void OnClick()
    {
        // Ignores the click if the click focus manager refuses it for this collider.
        if (!ClickFocusManager.GetInstance().ProposeClick( gameObject.collider ))
        {
            return;
        }
        
        if (!purchasePending)
        {
            // Stops the auto-dismiss countdown as soon as the button is pressed.
            timer = -1f;
            if (UseFreezeDrop())
            {
                long freezeDrops = Statistics.GetInstance().GetTransactional( TransactionalNames.FreezeDropCount );
                if (freezeDrops > 0)
                {
                    amountOfDropsLabel.text = freezeDrops.ToString( "#,#" );
                }
                else
                {
                    amountOfDropsLabel.text = "0";
                }
                StartCoroutine( BeatBeforeDying() );
            }
            else
            {
                purchasePending = true;
                GameFlowController.GetInstance().GoToPauseMenu( delegate
                {
                    Localization localization = Localization.instance;
                    string dialogText = string.Format( localization.Get( "NeedMoreFreezeDrops" ),
                        PurchaseManager.GetInstance().GetAmountGained( PurchaseManager.PurchaseSKU.FreezeDropSku1 ) );

                    ConfirmationDialog.GetInstance().Show( dialogText, localization.Get( "NeedMoreFreezeDropsAccept" ), localization.Get( "NeedMoreFreezeDropsReject" ),
                        delegate(bool accepted)
                        {
                            if (accepted)
                            {
                                PurchaseManager.GetInstance().RequestPurchase( PurchaseManager.PurchaseSKU.FreezeDropSku1 );
                            }
                        } );
                } );
            }
        }
    }

    IEnumerator BeatBeforeDying()
    {
        // The collider is turned off first, so further clicks cannot use more drops while the
        // button animates out.
        transform.collider.enabled = false;
        float backup = Time.time + 0.5f;
        // Waits until the scale tween has grown the button to full size, but no longer than half a
        // second.
        while( transform.localScale.x < 1f && Time.time < backup )
        {
            Logger.Log( backup + " / " + Time.time );
            yield return null;
        }
        Logger.Log( "outside loop" );
        yield return new WaitForSeconds( delayAfterPressTime );
        StartCoroutine( Destroy() );
    }
}
