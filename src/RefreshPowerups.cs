/*
 * Refreshes every PowerupParameters under this object on the frame after it is enabled and after
 * each stats update or change notification. The callbacks only set refreshNow, so a burst of
 * notifications costs one pass in the next Update.
 */
using UnityEngine;

public class RefreshPowerups : MonoBehaviour
{
	bool refreshNow = false;
	
	
	#region MonoBehaviors
	private void OnEnable ()
	{
		ScheduleRefresh();
		Statistics.GetInstance().RegisterUpdateCallback(new Statistics.StatsUpdatedCallback(this.ScheduleRefresh));
		Statistics.GetInstance().RegisterChangedCallback(new Statistics.StatsChangedCallback(this.ScheduleRefresh));
	}
	
	private void OnDisable()
	{
		Statistics.GetInstance().UnregisterUpdateCallback(new Statistics.StatsUpdatedCallback(this.ScheduleRefresh));
		Statistics.GetInstance().UnregisterChangedCallback(new Statistics.StatsChangedCallback(this.ScheduleRefresh));
	}
	
	private void ScheduleRefresh()
	{
		refreshNow = true;
	}
	
	private void Update()
	{
		if (refreshNow)
		{
			Refresh ();
			refreshNow = false;
		}
	}
	#endregion
	
	private void Refresh ()
	{
		if (this.gameObject.activeInHierarchy)
		{
			// GetComponentsInChildren without arguments leaves out inactive children, so hidden
			// entries are not refreshed here.
			var powerupParams = this.gameObject.GetComponentsInChildren<PowerupParameters>();
			for (int n=0; n<powerupParams.Length; ++n)
			{
				powerupParams[n].Refresh();
			}			
		}
	}
}
