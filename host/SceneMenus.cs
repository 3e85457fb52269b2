using UnityEngine;

/// <summary>
/// The menu screens' content: the tutorial text screen and the main menu.
/// </summary>
public partial class Scene
{
	private void BuildMenus()
	{
		// The tutorial's text screen: GameFlowController sets its title and lines for each text
		// phase; Next shows the next line and ends the phase after the last; Skip stops the tutorial.
		GameObject tutorialMal = Child(TutorialScreen, "Mal");
		Flow.malTutorial = tutorialMal;
		MalWear.malTutorialUI = MalFace(tutorialMal);
		Flow.interstitialTitleLabel = Label(TutorialScreen, "Title");
		Flow.wordBalloon = Balloon(tutorialMal, WordBalloonController.MenuType.GameplayHint);
		Flow.wordBalloon.manuallyAdvanceText = true;
		TutorialTextScript next = Button<TutorialTextScript>(TutorialScreen, "Next", "Next");
		next.wordBalloon = Flow.wordBalloon;
		next.stopTutorial = Button<StopTutorial>(TutorialScreen, "Skip", "Skip");

		GameObject menuMal = Child(MainMenu, "Mal");
		Flow.malMainMenu = menuMal;
		MalWear.malMainMenuUI = MalFace(menuMal);
	}

	/// <summary>Mal's speech balloon: the screen's own line first, then tips.</summary>
	private static WordBalloonController Balloon(GameObject parent, WordBalloonController.MenuType menuType)
	{
		WordBalloonController balloon = Child<WordBalloonController>(parent, "Balloon");
		balloon.menuType = menuType;
		balloon.descriptionText = Label(balloon.gameObject, "Text");
		balloon.initialDelayBeforeFirstBalloon = 0.5f;
		balloon.displayTextTime = 4.0f;
		balloon.delayBetweenWordBaloons = 6.0f;
		balloon.balloonInSFX = Clip("Balloon In");
		balloon.balloonOutSFX = Clip("Balloon Out");
		return balloon;
	}
}
