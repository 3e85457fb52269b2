/*
 * Tracks which store entry was clicked last and sends Play with true to the entry that loses the
 * cursor.
 */
using UnityEngine;

public class StoreCursorManager : MonoBehaviour
{
    GameObject prevSelection;
    GameObject currentSelection;
    
    public void CurrentSelection(GameObject newObj)
    {
        // Clicking A then B sends Play to A; clicking B again clears both and sends nothing.
        if (newObj != currentSelection)
        {
            prevSelection = currentSelection;
            currentSelection = newObj;
        }
        else
        {
            prevSelection = null;
            currentSelection = null;
        }
        
        if (prevSelection != null)
        {
            prevSelection.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
        }
    }
}
