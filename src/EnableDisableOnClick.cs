/*
 * On an accepted click, sets affectedObject and its children active or inactive according to
 * enableOnClick.
 */
using UnityEngine;

public class EnableDisableOnClick : MonoBehaviour 
{	
	public GameObject affectedObject;
	public bool enableOnClick;
	
	public void OnClick() 
	{
		if(!ClickFocusManager.GetInstance().ProposeClick(collider)){ return; }
		// Does nothing while this component is disabled.
		if (enabled) 
		{
			Utils.SetActiveRecursively(affectedObject, enableOnClick);
		}
	}
}
