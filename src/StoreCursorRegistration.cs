/*
 * Reports its own object to the StoreCursorManager on each click the ClickFocusManager accepts.
 */
using UnityEngine;

public class StoreCursorRegistration : MonoBehaviour
{
    public StoreCursorManager storeCursorManager;
    
    void OnClick()
    {
        if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
        {
            return;
        }
		storeCursorManager.CurrentSelection(gameObject);
	}
}
