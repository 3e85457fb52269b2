/*
 * Removes "new" markers from an item once its BooleanStore flag is set, either when a stats
 * callback finds the flag true or when the player clicks. A click also sets the flag itself unless
 * dontChangeStatOnClick is on. It listens to Statistics only while enabled, with Start doing the
 * first registration.
 */
using UnityEngine;

public class UnlockedNewItem : MonoBehaviour {

	public BooleanStore.BooleanName unlockedItem;
	
	public bool dontChangeStatOnClick;
	
	private bool startupComplete;
	
	public GameObject[] removeOnClick;
	
	private void Start() {
		UpdateItem();
		
		Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
		Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);

		startupComplete = true;	
	}
	
	public void OnEnable() {
		if(startupComplete) {
			UpdateItem();
			Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
			Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);
		}
	}
	
	public void OnDisable() {
		Statistics.GetInstance().UnregisterUpdateCallback(NotifyStatsChanged);
		Statistics.GetInstance().UnregisterChangedCallback(NotifyStatsChanged);
	}
	
	public void NotifyStatsChanged() {
		UpdateItem();
	}
	
	private void UpdateItem() {
		bool clearNew = BooleanStore.GetInstance().Get(unlockedItem);

		if(clearNew) {
			ClearNew();
		}
	}
	
	private void ClearNew() {
		if(removeOnClick.Length > 0) {
			for(int i = 0; i < removeOnClick.Length; i++) {
				Destroy(removeOnClick[i]);
				// Each slot is cleared after Destroy, so later passes find null rather than the
				// destroyed object.
				removeOnClick[i] = null;
			}
		}
	}
	
	private void OnClick() {
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		ClearNew();
		
		if(!dontChangeStatOnClick) {
			BooleanStore.GetInstance().Set(unlockedItem, true);
		}
	}
}
