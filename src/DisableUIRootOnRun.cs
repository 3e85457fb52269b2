/*
 * Turns off the assigned UIRoot's automatic flag in Awake, if a root is set.
 */
using UnityEngine;

public class DisableUIRootOnRun : MonoBehaviour 
{
	public UIRoot root;
	
	void Awake()
	{
		if(root)
		{
			root.automatic = false;
		}
	}
}
