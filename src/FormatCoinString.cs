/*
 * Fills a label with a localized string whose placeholder gets the amount wrapped in an NGUI color
 * tag. Setup runs on both Start and OnEnable, so the text is rebuilt each time the object is
 * enabled again.
 */
using UnityEngine;

public class FormatCoinString : MonoBehaviour {
	public int amount;
	public UILabel textField;

	public string stringName;

	private void Start() {
		SetUp();
	}
	
	private void OnEnable() {
		SetUp();
	}

	private void SetUp () {
		
		if (this.stringName != string.Empty) {

			Color32 amountColor = new Color32(230, 154, 15, 255);			
			string amountColorCode = string.Format("{0:X2}{1:X2}{2:X2}", amountColor.r, amountColor.g, amountColor.b);
			string amountString;
			// A zero amount leaves an empty colored span, so the placeholder shows no number.
			if (this.amount == 0) {
				amountString =  string.Empty;
			} else {
				amountString = Utils.FormatNumber(amount);
			}
			string coloredAmount = "["+amountColorCode+"]"+amountString+"[-]";
		
			textField.text = string.Format(Localization.instance.Get(stringName), coloredAmount);
		}
	}
}
