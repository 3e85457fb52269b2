using UnityEngine;

//Display only one text string from the array

public class RandomText : MonoBehaviour
{
	public string[] randomText;
	public UILabel textLabel;
	
    public void OnEnable()
    {
		// A new pick is made on each enable. The entry is a localization key, not display text.
		int textEntry =Random.Range (0, randomText.Length);
		textLabel.text = Localization.instance.Get(randomText[textEntry]);
    }
}
