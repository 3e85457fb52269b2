/*
 * Drives an on/off button for either sound effects or music, as chosen by affects. The enabled
 * flag itself lives in AudioDirector or MusicDirector. This component mirrors it in turnedOn: it
 * reads the flag on enable, writes it back on click, then swaps the sprite sets and the optional
 * label to match.
 */
using UnityEngine;

public class ToggleSound : MonoBehaviour 
{
	public enum ToggleType  
	{
		Sound,
		Music,
	}
		
	public UISprite[]	offArt;
	public UISprite[]	onArt;
	public ToggleType	affects = ToggleType.Sound;
	/// <summary>
	/// Local copy of the director's flag. OnEnable refreshes it so that a change made while this
	/// object was inactive is shown.
	/// </summary>
	private bool 		turnedOn;
	public UILabel		musicText;
	public UILabel		soundText;
	
	private void OnEnable()
	{			
		if(affects == ToggleType.Sound) {
			turnedOn = AudioDirector.GetDirector().SoundEnabled;
		} else {
			turnedOn = MusicDirector.GetInstance().MusicEnabled;
		}
			
		UpdateButtonArt(turnedOn);
	}

	private void OnClick() {
		// Ignore the click unless the focus manager grants it to this collider, so a click meant
		// for another control never flips the flag.
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider)) {
			return;
		}
		
		turnedOn = !turnedOn;
		
		if(affects == ToggleType.Sound) {
			AudioDirector.GetDirector().SoundEnabled = turnedOn;
		} else {
			MusicDirector.GetInstance().MusicEnabled = turnedOn;
		}
		
		UpdateButtonArt(turnedOn);
	}
	
	private void UpdateButtonArt(bool on) {
		if(on) {
			for(int i = 0; i < offArt.Length; i++) {
				offArt[i].enabled = false;
			}
			
			for(int i = 0; i < onArt.Length; i++) {
				onArt[i].enabled = true;
			}
			
			if(affects == ToggleType.Sound && soundText != null) {
				soundText.text = string.Format(Localization.instance.Get("SFXFormat") + " " + Localization.instance.Get("On"));
			} else if(affects == ToggleType.Music && musicText != null) {
				musicText.text = string.Format(Localization.instance.Get("MusicFormat") + " " + Localization.instance.Get("On"));
			}
		} else {
			for(int i = 0; i < onArt.Length; i++) {
				onArt[i].enabled = false;
			}
			
			for(int i = 0; i < offArt.Length; i++) {
				offArt[i].enabled = true;
			}
			
			if(affects == ToggleType.Sound && soundText != null) {				
				soundText.text = string.Format(Localization.instance.Get("SFXFormat") + " " + Localization.instance.Get("Off"));
			} else if(affects == ToggleType.Music && musicText != null) {
				musicText.text = string.Format(Localization.instance.Get("MusicFormat") + " " + Localization.instance.Get("Off"));
			}
		}
	}
		
}
