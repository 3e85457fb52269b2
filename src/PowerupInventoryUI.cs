/*
 * Lays out the powerup icons for the current game mode. All listed icons are first hidden and
 * moved to awayPosition, then the mode's icon set is placed into slots by index. An icon whose
 * stat count is above zero sits in its slot; otherwise it is hidden and its lock, if any, takes
 * the slot. The layout is redone on every stats update or change callback, registered in Start and
 * on later enables and removed on disable.
 */
using UnityEngine;

public class PowerupInventoryUI : MonoBehaviour
{
	/// <summary>
	/// Each icon array is matched by index with its lock array and with slots, so slots needs at
	/// least as many entries as the longest icon array.
	/// </summary>
	public GameObject[] normalPowerUpIcons;
	public GameObject[] timedPowerUpIcons;
	public GameObject[] skullPowerUpIcons;
	
	public GameObject[] normalLocks;
	public GameObject[] timedLocks;
	public GameObject[] skullLocks;
	
	/// <summary>
	/// Only objects listed here are hidden and moved away at the start of each layout.
	/// </summary>
	public GameObject[] allIcons;
	public GameObject[] slots;
	public GameObject awayPosition;
	
	
	private GameFlowController.GameModeType gameMode;
	
	private GameFlowController gameFlow;
	
	/// <summary>
	/// Set after the first layout in Start, so OnEnable, which runs before Start, skips layout and
	/// registration on the first enable.
	/// </summary>
	private bool startupComplete;

	void Start ()
	{
		UpdateLabel ();
		startupComplete = true;
		Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
		Statistics.GetInstance ().RegisterChangedCallback (NotifyStatsChanged);
	}
	public void NotifyStatsChanged()
	{
		UpdateLabel();
	}
   void UpdateLabel() {
		gameFlow = GameFlowController.GetInstance();
		gameMode = gameFlow.GetGameMode;
		for (int i = 0; i < allIcons.Length; ++i)
		{
			Utils.SetActiveRecursively(allIcons[i], false);
			// Objects are moved away by local position, while slot placement below uses world
			// position.
			allIcons[i].transform.localPosition = awayPosition.transform.localPosition;
		}
		
		// Normal, Easy, Zen, Quickplay, Fungus and Cupcake share the normal set, while Timed and
		// Survival have their own. Any other mode leaves every listed icon hidden.
		switch (gameMode)
		{
			case GameFlowController.GameModeType.Normal:
			case GameFlowController.GameModeType.Easy:
			case GameFlowController.GameModeType.Zen:
			case GameFlowController.GameModeType.Quickplay:
			case GameFlowController.GameModeType.Fungus:
			case GameFlowController.GameModeType.Cupcake:
				for (int i = 0; i < normalPowerUpIcons.Length; ++i)
				{
					Utils.SetActiveRecursively(normalPowerUpIcons[i], true);
					ShowInventoryAmount sia = normalPowerUpIcons[i].GetComponentInChildren<ShowInventoryAmount>();
					// Icons without a ShowInventoryAmount child stay active but are not moved into
					// a slot.
					if (sia)
					{
						// Example: a stat count of 2 puts icon i into slot i. A count of 0 hides
						// the icon and shows lock i there if one is assigned.
						if (Statistics.GetInstance().GetTransactional(sia.stat) > 0)
						{
							normalPowerUpIcons[i].transform.position = slots[i].transform.position;
						}
						else
						{
							Utils.SetActiveRecursively(normalPowerUpIcons[i], false);
							if (normalLocks[i] != null)
							{
								Utils.SetActiveRecursively(normalLocks[i], true);
								normalLocks[i].transform.position = slots[i].transform.position;
							}
						}
					}
				}
				break;
			case GameFlowController.GameModeType.Timed:
				for (int i = 0; i < timedPowerUpIcons.Length; ++i)
				{
					Utils.SetActiveRecursively(timedPowerUpIcons[i], true);
					ShowInventoryAmount sia = timedPowerUpIcons[i].GetComponentInChildren<ShowInventoryAmount>();
					if (sia)
					{
						if (Statistics.GetInstance().GetTransactional(sia.stat) > 0)
						{
							timedPowerUpIcons[i].transform.position = slots[i].transform.position;
						}
						else
						{
							Utils.SetActiveRecursively(timedPowerUpIcons[i], false);
							if (timedLocks[i] != null)
							{
								Utils.SetActiveRecursively(timedLocks[i], true);
								timedLocks[i].transform.position = slots[i].transform.position;
							}
						}
					}
				}
				break;
			case GameFlowController.GameModeType.Survival:
				for (int i = 0; i < skullPowerUpIcons.Length; ++i)
				{
					Utils.SetActiveRecursively(skullPowerUpIcons[i], true);
					ShowInventoryAmount sia = skullPowerUpIcons[i].GetComponentInChildren<ShowInventoryAmount>();
					if (sia)
					{
						if (Statistics.GetInstance().GetTransactional(sia.stat) > 0)
						{
							skullPowerUpIcons[i].transform.position = slots[i].transform.position;
						}
						else
						{
							Utils.SetActiveRecursively(skullPowerUpIcons[i], false);
							if (skullLocks[i] != null)
							{
								Utils.SetActiveRecursively(skullLocks[i], true);
								skullLocks[i].transform.position = slots[i].transform.position;
							}
						}
					}
				}
				break;
		}
	}
	
	public void OnEnable()
	{
		// Re-enabling redoes the layout, since stats may have changed while the callbacks were
		// unregistered.
		if(startupComplete)
		{
			UpdateLabel();
			Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
			Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);
		}
	}

    public void OnDisable()
    {
        Statistics.GetInstance().UnregisterUpdateCallback(NotifyStatsChanged);
        Statistics.GetInstance().UnregisterChangedCallback(NotifyStatsChanged);
    }
}
