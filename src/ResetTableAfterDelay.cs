/*
 * Each time it is enabled, finds the first UITable in this object or its children and repositions
 * it once, on the first frame after timeBeforeReset seconds.
 */
using UnityEngine;

public class ResetTableAfterDelay : MonoBehaviour
{

    UITable table;
    public float timeBeforeReset;
    float timer;
    bool done;
	
	#region MonoBehaviors

	// Update is called once per frame
	void Update ()
	{
		if (timer < Time.time && done == false)
		{
			table.Reposition();
			done = true;
		}
	}
	
	void OnEnable()
	{
		table = gameObject.GetComponentInChildren<UITable>();
		done = false;
		// Example: enabled at 10.0 with a delay of 0.5, Reposition runs on the first frame after
		// 10.5.
		timer = Time.time + timeBeforeReset;
	}

	#endregion

}
