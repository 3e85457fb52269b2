/*
 * Sets up the app when this component wakes: caps the frame rate at 60, starts the external
 * interface, then picks fonts and the localization language from the reported locale, and sets the
 * log user. SelectLanguage loads a regular and bold font pair from Resources for Korean, Russian
 * or Japanese, or the roman pair for any other locale. It assigns the pair as replacements behind
 * the two serialized fonts. The chosen language code also sets the number format.
 */
using System;
using UnityEngine;

public class Startup : MonoBehaviour
{
    public UIFont	normalFont, boldFont;
    public string	romanFont, romanBoldFont;
    public string	koreanFont, koreanBoldFont;
	public string	russianFont, russianBoldFont;
    public string	japaneseFont, japaneseBoldFont;
    public int		romanBoldFontBaselineOffset;
    public UITexture	logoTexture;
    public Texture2D	japaneseLogo;
    
    #region Methods (4)
    
    // Private Methods (4) 

    private void Awake()
    {
        Application.targetFrameRate = 60;

        ExternalInterface.Instance.Startup();

        SelectLanguage(ExternalInterface.Instance.GetLocale());
        SelectLogging("None");
    }

    void SelectLanguage(string language)
    {
        UIFont font, boldFont;
        // Fallback code: a locale such as "pt" loads the roman fonts but still reports "en".
        string resultLanguage = "en";

        if ( language == "ko" )
        {
            GameObject kfont = Resources.Load(koreanFont) as GameObject;
            font = kfont.GetComponent <UIFont>();
            GameObject kboldFont = Resources.Load(koreanBoldFont) as GameObject;
            boldFont = kboldFont.GetComponent <UIFont>();
            resultLanguage = language;
        }
		else if ( language == "ru" )
		{
			GameObject kfont = Resources.Load(russianFont) as GameObject;
			font = kfont.GetComponent<UIFont>();
			GameObject kboldFont = Resources.Load(russianBoldFont) as GameObject;
			boldFont = kboldFont.GetComponent<UIFont>();
			resultLanguage = language;
		}
		else if ( language == "ja" )
		{
			GameObject kfont = Resources.Load(japaneseFont) as GameObject;
			font = kfont.GetComponent<UIFont>();
			GameObject kboldFont = Resources.Load(japaneseBoldFont) as GameObject;
			boldFont = kboldFont.GetComponent<UIFont>();
			resultLanguage = language;
            
            // The Japanese logo is swapped in only when a logo texture is assigned; other
            // languages leave the logo unchanged.
            if (logoTexture != null)
            {
                logoTexture.mainTexture = japaneseLogo;
            }
		}
        else
        {
            GameObject rfont = Resources.Load(romanFont) as GameObject;
            font = rfont.GetComponent<UIFont>();
            GameObject rboldFont = Resources.Load(romanBoldFont) as GameObject;
            boldFont = rboldFont.GetComponent <UIFont>();
            // Only the roman bold font gets this baseline offset.
            boldFont.HackVerticalOffset = romanBoldFontBaselineOffset;
            
            // These four locales use the roman fonts and keep their own code; any other unmatched
            // locale stays "en".
            if ( language == "en" || language == "es" || language == "fr" || language == "de" )
            {
                resultLanguage = language;
            }
        }

        normalFont.replacement = font;
        // The local boldFont hides the field of the same name, so "this." is needed to reach the
        // serialized font.
        this.boldFont.replacement = boldFont;

        Localization.instance.currentLanguage = resultLanguage;
        Utils.SetNumberFormatLocale(resultLanguage);
		
		Logger.Log("System language is " + language + ", selecting " + resultLanguage);
		Logger.Log("Number format is: " + Utils.FormatNumber(1000000L));
    }

    void SelectLogging(string user)
    {
        var userStrings = Enum.GetNames(typeof(Logger.User));
        for (var i = 0; i < userStrings.Length; ++i)
        {
            if (userStrings[i] == user)
            {
                Logger.Log("Setting logging to " + user);
                // Enum.GetNames and Enum.GetValues list members in the same order, so index i
                // gives the value whose name matched.
                Logger.logUser = (Logger.User)Enum.GetValues(typeof(Logger.User)).GetValue(i);
                return;
            }
        }

        // Got to the end without finding 'user'
        Logger.logUser = Logger.User.NonUser;
        // Reached only when no member is named user: logging falls back to NonUser and an error is
        // logged.
        Logger.Error("Unknown log user \"" + user + "\"");
    }

    void Start()
    {
    }
    #endregion
}
