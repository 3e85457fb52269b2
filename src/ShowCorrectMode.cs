/*
 * Sets the UILabel on its own object to the localized name of the current game mode, read from
 * GameFlowController, each time the object is enabled.
 */
using UnityEngine;

public class ShowCorrectMode : MonoBehaviour
{
    private UILabel textLabel;
    
    private GameFlowController gameFlowController;

    /// <summary>
    /// The controller and label are looked up on the first enable and cached, and later enables
    /// reuse them, so the label must sit on this same object.
    /// </summary>
    private void OnEnable()
    {
        if(gameFlowController == null)
        {
            gameFlowController = GameFlowController.GetInstance();
        }

        if(textLabel == null)
        {
            textLabel = GetComponent<UILabel>();
        }

        // Runs on every enable, so the label follows any mode chosen since it was last shown.
        switch (gameFlowController.GetGameMode)
        {
            case GameFlowController.GameModeType.Normal:
                textLabel.text = Localization.instance.Get("Normal");
                break;
            case GameFlowController.GameModeType.Timed:
                textLabel.text = Localization.instance.Get("Timed");
                break;
            // Some modes use a localization key that differs from the mode name: Survival reads
            // Skull and Tutorial reads TutorialIntro.
            case GameFlowController.GameModeType.Survival:
                textLabel.text = Localization.instance.Get("Skull");
                break;
            case GameFlowController.GameModeType.Tutorial:
                textLabel.text = Localization.instance.Get("TutorialIntro");
                break;
            case GameFlowController.GameModeType.Easy:
                textLabel.text = Localization.instance.Get("Easy");
                break;
            case GameFlowController.GameModeType.Zen:
                textLabel.text = Localization.instance.Get("Zen");
                break;
            case GameFlowController.GameModeType.Cupcake:
                textLabel.text = Localization.instance.Get("Cupcake");
                break;
            case GameFlowController.GameModeType.Fungus:
                textLabel.text = Localization.instance.Get("Fungus");
                break;
            case GameFlowController.GameModeType.Quickplay:
                textLabel.text = Localization.instance.Get("Quickplay");
                break;
            // None and any unlisted mode leave the label empty rather than showing a key.
            case GameFlowController.GameModeType.None:
            default:
                textLabel.text = string.Empty;
                break;
        }

        
    }
}
