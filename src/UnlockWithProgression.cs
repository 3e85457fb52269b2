/*
 * Shows either a locked or an unlocked version of an item, driven by a BooleanStore flag, and
 * keeps it current by listening to Statistics callbacks while enabled. Extra locked-only objects
 * appear only while the item is selected and still locked. Callbacks are registered in Start and
 * again on each later OnEnable, and OnDisable removes both.
 */
using UnityEngine;

public class UnlockWithProgression : MonoBehaviour {
	
	public BooleanStore.BooleanName unlockedItem;
	
	public string labelKey;
	
	public GameObject lockedGameObject;

	public GameObject[] showlockedExtrasOnSelection;

	public GameObject unlockedGameObject;

	public GameObject unlockedExtras;

	public UILabel areaName;
	
	/// <summary>
	/// Guards OnEnable. Unity calls OnEnable before Start on first activation, so without this
	/// guard the first enable would register the callbacks and Start would then register them a
	/// second time.
	/// </summary>
	private bool startupComplete;
	
	protected Statistics.StatsChangedCallback statsChangedCallback;
	
	private bool parametersMet;
	
	
	private void Start() {
		UpdateLabel();
		
		Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
		Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);

		startupComplete = true;
	}
	
	/// <summary>
	/// Re-reads the flag on every call rather than caching it, so this can be called from either
	/// stats callback.
	/// </summary>
	private void UpdateLabel() {
		parametersMet = BooleanStore.GetInstance().Get(unlockedItem);
		
		if(parametersMet) {
			if(areaName != null) {
				areaName.text = Localization.instance.Get(labelKey);
			}

			Utils.SetActiveRecursively(lockedGameObject, false);
			Utils.SetActiveRecursively(unlockedGameObject, true);

			// unlockedExtras is optional; Unity's object truth test skips it when it is
			// unassigned.
			if(unlockedExtras) {
				Utils.SetActiveRecursively(unlockedExtras, true);
			}
		}
		else {
			if(areaName != null) {
				areaName.text = Localization.instance.Get("RequirementsUnknown");
			}

			Utils.SetActiveRecursively(lockedGameObject, true);
			Utils.SetActiveRecursively(unlockedGameObject, false);

			if(unlockedExtras) {
				Utils.SetActiveRecursively(unlockedExtras, false);
			}
		}
	}
	
	public void OnEnable() {
		if(startupComplete) {
			UpdateLabel();
			Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
			Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);
		}
		
		// Every enable starts with the selection-only extras hidden; Selected shows them again.
		if(showlockedExtrasOnSelection.Length > 0) {
			for(int i = 0; i < showlockedExtrasOnSelection.Length; i++) {
				Utils.SetActiveRecursively(showlockedExtrasOnSelection[i], false);
			}
		}

	}
	
	public void OnDisable() {
		Statistics.GetInstance().UnregisterUpdateCallback(NotifyStatsChanged);
		Statistics.GetInstance().UnregisterChangedCallback(NotifyStatsChanged);
	}
	
	public void NotifyStatsChanged() {
		UpdateLabel();
	}

	public void Selected() {
		parametersMet = BooleanStore.GetInstance().Get(unlockedItem);
			
		if(!parametersMet) {
			if(showlockedExtrasOnSelection.Length > 0) {
				for(int i = 0; i < showlockedExtrasOnSelection.Length; i++) {
					Utils.SetActiveRecursively(showlockedExtrasOnSelection[i], true);
				}
			}
		}
	}

	public void Deselected() {
		if(showlockedExtrasOnSelection.Length > 0) {
			for(int i = 0; i < showlockedExtrasOnSelection.Length; i++) {
				Utils.SetActiveRecursively(showlockedExtrasOnSelection[i], false);
			}
		}
	}
}
