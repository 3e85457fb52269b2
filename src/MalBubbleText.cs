/*
 * Fills a balloon label with the localized text for descriptionText and can recolor it, either
 * when this object is enabled or when it is clicked.
 */
using UnityEngine;

public class MalBubbleText : MonoBehaviour {
  public UILabel balloonText;
  public string descriptionText;
  public bool overwriteColor;
  public Color32 textColor;
  public bool showOnEnabled;
  public bool showOnClick;

  void Selected() {
    balloonText.text = Localization.instance.Get( descriptionText );
    if ( overwriteColor ) {
      balloonText.color = textColor;
    }
  }

  void OnClick() {
    // The click is dropped unless the focus manager accepts this object's collider.
    if ( !ClickFocusManager.GetInstance().ProposeClick( gameObject.collider ) ) {
      return;
    }

    if ( showOnClick ) {
      Selected();
    }
  }
  
  // This lets us show text without clicking the character first
  public void OnEnable() {
    if ( showOnEnabled ) {
      Selected();
    }
  }
}
