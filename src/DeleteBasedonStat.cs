/*
 * On every enable, destroys this object once the chosen stat's count is above zero.
 */
using UnityEngine;

public class DeleteBasedonStat : MonoBehaviour 
{
	public StatNames statToRemove;
	public BooleanStore.BooleanName boolToFlipIfRemoved;
	
	void OnEnable()
	{
    	if(Statistics.GetInstance().GetLong(statToRemove) > 0)
		{
			Destroy(gameObject);
		}
	}
}
