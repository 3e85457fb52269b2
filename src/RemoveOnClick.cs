/*
 * On a click the focus manager accepts, destroys each object in removeOnClick; an empty list does
 * nothing.
 */
using UnityEngine;

public class RemoveOnClick : MonoBehaviour
{
	public GameObject[] removeOnClick;

	private void OnClick ()
    {
        // Click Focus
   		if (ClickFocusManager.GetInstance().ProposeClick(this.collider) == false)
			return;
		
		if (removeOnClick.Length > 0)
		{
			for (int i=0; i < removeOnClick.Length ; ++i)
			{
				Destroy (removeOnClick[i]);
			}		
		}
	}
}
