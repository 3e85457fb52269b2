/*
 * Swaps the fonts of UILabels under this object when the localization language changes, using font
 * pairs set per language. Awake indexes the pairs, and OnLocalize takes the previous language's
 * pair (or the defaults before any switch) and remaps labels still using an old font to the
 * matching new one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LocalizeFonts : MonoBehaviour {
  [Serializable]
  public class FontSet {
    public string language;
    public UIFont mainFont;
    public UIFont alternateFont;
  }
  public UIFont defaultMainFont;
  public UIFont defaultAlternateFont;
  public FontSet[] fonts;
  /// <summary>
  /// Filled in Awake; if two FontSets share a language, the later one wins.
  /// </summary>
  private Dictionary<string, FontSet> fontMap = new Dictionary<string, FontSet>();
  private string language;
  void Awake () {
    for (int i = 0; i < fonts.Length; ++i) {
      fontMap[fonts[i].language] = fonts[i];
    }
  }
  void OnLocalize (Localization loc) {
    // Languages without a FontSet are ignored, so language keeps the last one applied.
    if (language != loc.currentLanguage && fontMap.ContainsKey(loc.currentLanguage)) {
      UIFont oldMainFont = defaultMainFont;
      UIFont oldAlternateFont = defaultAlternateFont;
      if (language != null) {
        FontSet oldSet = fontMap[language];
        oldMainFont = oldSet.mainFont;
        oldAlternateFont = oldSet.alternateFont;
      }
      language = loc.currentLanguage;
      FontSet newSet = fontMap[language];
      UIFont newMainFont = newSet.mainFont;
      UIFont newAlternateFont = newSet.alternateFont;
      if (newMainFont != oldMainFont || newAlternateFont != oldAlternateFont) {
        // Passing true includes inactive labels, so hidden UI is converted too.
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; ++i) {
          if (labels[i].font == oldMainFont) {
            labels[i].font = newMainFont;
          } else if (labels[i].font == oldAlternateFont) {
            labels[i].font = newAlternateFont;
          }
        }
      }
    }
  }
}
