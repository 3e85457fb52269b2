/*
 * Runs a one-time freeze-drop tutorial when the stored flag shows it has not played. The coroutine
 * grants a freeze drop if none is held, turns off notifications, waits for play to begin, then
 * pauses and shows a popup with a pointing finger. Once freeze-drop mode turns on, it shows a
 * second, closable message, unpauses and records the tutorial as played.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialFreezeDrop : MonoBehaviour
{
    public GameObject pointingFinger;

    void Start()
    {
        if( !BooleanStore.GetInstance().Get( BooleanStore.BooleanName.FreezeDropTutorialPlayed ))
        {
            StartCoroutine( RunTutorial() );
        }
    }

    IEnumerator RunTutorial()
    {
        // Tops up only an empty count: a count of 0 becomes 1, while a count of 2 is left as is.
        if( Statistics.GetInstance().GetTransactional( TransactionalNames.FreezeDropCount ) < 1 )
        {
            Statistics.GetInstance().AddAnonymousPurchaseTransaction( TransactionalNames.FreezeDropCount, 1 );
        }

        GameFlowController gameFlowController = GameFlowController.GetInstance();
        gameFlowController.NotificationsAllowed = GameFlowController.NotificationLevel.None;

        while( !Puzzle.GetPuzzle().GameInProgress ) { yield return null; }

        yield return new WaitForSeconds( 0.5f );

        PopupWindow popup = PopupWindow.GetInstance();
        
        gameFlowController.Pause();
        
        // The popup is shown only after the controller allows menu changes.
        while ( !gameFlowController.CanChangeMenu ) { yield return null; }
        
        popup.SetPanel( PopupWindow.PanelStyle.ingame );
        popup.Show( Localization.instance.Get( "TutorialFreezeDrop1" ), false );

        GameObject finger = NGUITools.AddChild( Puzzle.GetPuzzle().Score.centerParent, pointingFinger );
        finger.transform.localPosition = new Vector3( finger.transform.position.x + 275f, finger.transform.position.y - 75f, finger.transform.position.z - 6f );
        finger.transform.localRotation = new Quaternion( finger.transform.localRotation.x, finger.transform.localRotation.y, finger.transform.localRotation.z + 0.25f, finger.transform.localRotation.w );
        Logger.Log( "local rotation " + finger.transform.localRotation );

        // The first popup and the finger stay up until the player turns on freeze-drop mode.
        while( !Puzzle.GetPuzzle().Rules.GetSpecialMode( SpecialMode.FreezeDrop )) { yield return null; }

        popup.Hide();
        
        Destroy( finger );

        popup.Show( Localization.instance.Get( "TutorialFreezeDrop2" ), true );

        while ( popup.Visible() ) { yield return null; }

        popup.Hide();

        gameFlowController.Unpause();

        // The flag is set only once the whole sequence has run, so a tutorial that stops partway
        // runs again on the next Start.
        BooleanStore.GetInstance().Set( BooleanStore.BooleanName.FreezeDropTutorialPlayed, true );
    }
}
