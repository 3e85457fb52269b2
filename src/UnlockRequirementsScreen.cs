/*
 * Fills a panel that lists up to three unlock requirements for one locked item, plus the coin cost
 * tied to a stat. SetLockedObject does all the work: it reads the heading, the requirement count,
 * and each requirement's text, progress and done flag from UnlockManager, then writes them into
 * three fixed rows.
 */
using UnityEngine;

public class UnlockRequirementsScreen : MonoBehaviour {

	private BooleanStore.BooleanName lockedObject;
	
	private UnlockManager unlockManager;
	
	public UILabel 		heading;
	public GameObject 	requirement1;
	public UISprite 	checkbox1;
	public UISlider 	progressBar1;
	public UILabel 		reqText1;
	
	public GameObject 	requirement2;
	public UISprite 	checkbox2;
	public UISlider	 	progressBar2;
	public UILabel 		reqText2;
	
	public GameObject 	requirement3;
	public UISprite 	checkbox3;
	public UISlider 	progressBar3;
	public UILabel 		reqText3;
	
	public UILabel		coinCost;
	
	private TransactionalNames stat;
	
	private int numberOfRequirements;
	
	private void Start() {
		unlockManager = UnlockManager.GetInstance();
	}
	
	public TransactionalNames GetStat() {
		return stat;
	}
	
	public void SetLockedObject(BooleanStore.BooleanName locked, bool showRequirementsTitle, TransactionalNames myStat) {
		
		// Fetched again here because this may be called before Start has run.
		unlockManager = UnlockManager.GetInstance();
		
		lockedObject = locked;
		
		stat = myStat;
		
		coinCost.text = Utils.FormatNumber(StoreManager.GetInstance().GetCoinCost(stat));
				
		if(!showRequirementsTitle) {
			heading.text = Localization.instance.Get("RequirementsUnknown");
		}
		else {
			heading.text = unlockManager.GetStatHeading(locked);
		}
			
		// Only indices 0 to 2 have a row, so further requirements are fetched but not shown. With
		// a count of zero the loop does nothing, and the rows keep whatever they last showed.
		numberOfRequirements = unlockManager.GetNumberOfRequirements(lockedObject);
		
		for(int i = 0; i < numberOfRequirements; i++) {
			string instructions = string.Empty;
				
			float progress = 0;
				
			bool checkedOff = false;
				
			unlockManager.GetInstructionsForUnlock(lockedObject, i, out instructions, out progress, out checkedOff);
			
			switch(i) {
			case 0:
				// Row 0 first hides rows 2 and 3, and later passes turn back on only the rows
				// needed. For a count of 2, row 2 is reactivated and row 3 stays hidden.
				Utils.SetActiveRecursively(requirement2, false);
				Utils.SetActiveRecursively(requirement3, false);
				reqText1.text = instructions;
				checkbox1.enabled = checkedOff;
				progressBar1.sliderValue = progress;
				break;
			case 1:
				Utils.SetActiveRecursively(requirement2, true);
				reqText2.text = instructions;
				checkbox2.enabled = checkedOff;
				progressBar2.sliderValue = progress;
				break;
			case 2:
				Utils.SetActiveRecursively(requirement3, true);
				reqText3.text = instructions;
				checkbox3.enabled = checkedOff;
				progressBar3.sliderValue = progress;
				break;
			default:
				break;
			}
		}
			
	}
	
}
