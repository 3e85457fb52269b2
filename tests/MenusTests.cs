/*
 * Tests that build only the scene objects each component reads, on bare GameObjects, then step the
 * fake engine with Engine.Frame and Engine.Run. They cover screen transitions finishing while game
 * time is stopped, area choice gated by unlocks, Mal's face nodes, English text behind the text
 * manager's keys, and tutorial text advancing on taps before the next phase starts. The
 * level-select test calls Engine.Reset partway through and rebuilds its objects, to check that the
 * chosen area is still selected in the fresh scene.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Transitions, pause, areas, Mal's lines and the tutorial text screen.
/// </summary>
public class MenusTests : EngineTest
{
	/// <summary>
	/// Creates a GameObject with the given name, adds one component of type T and returns that
	/// component, so a test reaches the object through it.
	/// </summary>
	private static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	// Statistics and BooleanStore as the scene has them, with Statistics' Update off.
	private static void AddSaveState()
	{
		Add<Statistics>("Statistics").enabled = false;
		Add<BooleanStore>("BooleanStore");
	}

	/// <summary>
	/// Each case gives a transition message, its length in seconds and the end value of its cover:
	/// the fade sprite's alpha for Fade cases, or the iris transform's x scale for Iris cases.
	/// </summary>
	[Theory]
	[InlineData("FadeGameToBlack", 0.3f, 1.0f)]
	[InlineData("FadeBlackToGame", 0.3f, 0.0f)]
	[InlineData("IrisGameToBlack", 0.5f, 0.0f)]
	[InlineData("IrisBlackToGame", 0.5f, 1.0f)]
	public void TransitionEndsOnRealTimeWhileTimeIsStopped(string transition, float duration, float endValue)
	{
		TransitionController tc = Add<TransitionController>("Transition");
		tc.fadeCover = Add<UISprite>("Fade");
		tc.irisCover = new GameObject("Iris").transform;
		TimeManager time = Add<TimeManager>("Time");
		// Time is stopped and a frame is stepped before the transition starts, so Time.time stays
		// at 0 throughout, which the assert after the transition checks.
		time.StopTime();
		Engine.Frame(Engine.FrameTime);

		tc.SendMessage(transition);
		Assert.True(tc.TransitionInProgress);
		// For a fade this runs 0.2 s and the transition must still be going; the next 0.15 s takes
		// it to 0.35 s, past its 0.3 s end.
		Engine.Run(duration - 0.1f);
		Assert.True(tc.TransitionInProgress);
		Engine.Run(0.15f);
		Assert.False(tc.TransitionInProgress);
		Assert.Equal(endValue, transition.StartsWith("Fade") ? tc.fadeCover.color.a : tc.irisCover.localScale.x, 3);
		Assert.Equal(0.0f, Time.time);

		// Half a second after ResumeTime, Time.time must be past 0.4, so game time is running
		// again.
		time.ResumeTime();
		Engine.Run(0.5f);
		Assert.True(Time.time > 0.4f);
	}

	/// <summary>
	/// Builds a level select with save state, an Unlocks prefab holding an UnlockManager with no
	/// unlocks, and eight environments. Each has two scenery objects and the colours Red and Blue,
	/// except index 1, Desert Canyon, whose second colour is Brown.
	/// </summary>
	private static LevelSelect MakeLevelSelect()
	{
		AddSaveState();
		GameObject unlocks = Engine.CreatePrefab("Unlocks");
		unlocks.AddComponent<UnlockManager>().unlocks = new UnlockObject[0];
		Object.Instantiate(unlocks);
		LevelSelect levels = Add<LevelSelect>("LevelSelect");
		string[] names = { "Island", "Desert Canyon", "Arctic", "Swamp", "Forest", "Moon", "Candyland", "WukArea" };
		levels.environments = new LevelSelect.Environment[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			LevelSelect.Environment env = new LevelSelect.Environment();
			env.name = names[i];
			env.scenery = new GameObject[] { new GameObject(names[i] + "0"), new GameObject(names[i] + "1") };
			env.colors = new BoardObject.BoardColor[] { BoardObject.BoardColor.Red, i == 1 ? BoardObject.BoardColor.Brown : BoardObject.BoardColor.Blue };
			levels.environments[i] = env;
		}
		return levels;
	}

	[Fact]
	public void OnlyUnlockedAreasAreSelectedAndTheLoadedAreaDecidesColoursAndScenery()
	{
		LevelSelect levels = MakeLevelSelect();
		// DesertUnlocked is not set yet, so SetDesert leaves Island selected.
		levels.SendMessage("SetDesert");
		Assert.Equal("Island", levels.GetSelectedEnvironment());

		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.DesertUnlocked, true);
		levels.SendMessage("SetDesert");
		Assert.Equal("Desert Canyon", levels.GetSelectedEnvironment());
		// Load and SetEnvironmentIndex(1) apply the desert: Red and Brown become acceptable and
		// Blue does not, and the second scenery object is shown while the first is hidden.
		levels.Load();
		levels.SetEnvironmentIndex(1);
		Assert.True(levels.ColorAcceptable(BoardObject.BoardColor.Brown));
		Assert.False(levels.ColorAcceptable(BoardObject.BoardColor.Blue));
		GameObject[] desert = levels.environments[1].scenery;
		Assert.True(desert[1].activeSelf && !desert[0].activeSelf);

		// Switching to the tutorial level and loading again hides the desert scenery and returns
		// to a colour set that accepts Blue.
		levels.ChangeLevelTutorial();
		levels.Load();
		Assert.False(desert[1].activeSelf);
		Assert.True(levels.ColorAcceptable(BoardObject.BoardColor.Blue));
		Assert.False(levels.ColorAcceptable(BoardObject.BoardColor.Brown));

		// After Engine.Reset, a freshly built level select still reports Desert Canyon, so the
		// choice outlives the scene.
		Engine.Reset();
		Assert.Equal("Desert Canyon", MakeLevelSelect().GetSelectedEnvironment());
	}

	// Mal's face keeps its brows, eyes and mouth once it shows, until one of them is hidden.
	[Fact]
	public void MalsFaceShowsEveryNodeUntilOneIsHidden()
	{
		MalFaceControl face = Add<MalFaceControl>("Face");
		face.body = Add<MeshRenderer>("Body").transform;
		face.browLeft = Add<MeshRenderer>("Brow Left").transform;
		face.browRight = Add<MeshRenderer>("Brow Right").transform;
		face.eyeLeft = Add<MeshRenderer>("Eye Left").transform;
		face.eyeRight = Add<MeshRenderer>("Eye Right").transform;
		face.mouthAttach = Add<MeshRenderer>("Mouth").transform;
		face.mouths = new[] { Add<MeshRenderer>("Smile").transform };
		// After a tenth of a second the face is showing, and the renderers of a brow, an eye and
		// the only mouth are checked as enabled.
		Engine.Run(0.1f);
		Assert.True(face.browLeft.renderer.enabled && face.eyeRight.renderer.enabled && face.mouths[0].renderer.enabled);
		Assert.False(face.IsNodeHidden(MalFaceControl.AttachNode.EyeLeft));

		face.HideNode(MalFaceControl.AttachNode.EyeLeft);
		Assert.True(face.IsNodeHidden(MalFaceControl.AttachNode.EyeLeft));
		Assert.False(face.eyeLeft.renderer.enabled);
	}

	[Fact]
	public void EveryLineKeyOfTheTextManagerHasEnglishText()
	{
		// Build sets up the full scene, and each chatter key must localize to something other than
		// the key itself.
		Build();
		TextManager text = TextManager.GetInstance();

		foreach (string key in text.inGameChatter)
			Assert.NotEqual(key, Localization.instance.Get(key));
		// Twenty rounds sample the random getters repeatedly. A random menu or gameplay line must
		// never be one of the raw entries in its key list, so the text returned is translated and
		// not a key.
		for (int i = 0; i < 20; i++)
		{
			foreach (string key in new[] { text.GetGameOverWinText(), text.GetGameOverBlobText(), text.GetGameOverTimedText(),
				text.GetGameOverSkullText(), text.GetGameOverFruitText(), text.GetGameOverGenericText() })
				Assert.NotEqual(key, Localization.instance.Get(key));
			Assert.DoesNotContain(text.GetRandomGenericMenuText(), text.genericMenuText);
			Assert.DoesNotContain(text.GetRandomGameplayText(), text.gameplayText);
		}
		// Each MenuType value is checked in the same way against menuSpecificText.
		foreach (WordBalloonController.MenuType menu in System.Enum.GetValues(typeof(WordBalloonController.MenuType)))
			Assert.DoesNotContain(text.GetMenuSpecificText(menu), text.menuSpecificText);
	}

	[Fact]
	public void TutorialTextAdvancesLineByLineThenEndsThePhase()
	{
		Add<ClickFocusManager>("Click");
		Add<AudioDirector>("Audio Director").enabled = false;
		Add<QualityControlManager>("Quality");
		GameFlowController flow = Add<GameFlowController>("Flow");
		flow.enabled = false;
		// Two phases are set up: an interstitial with two lines and a title, then a game phase
		// that follows it.
		GameFlowController.TutorialPhase text = new GameFlowController.TutorialPhase();
		text.phaseType = GameFlowController.TutorialPhase.Phase.Interstitial;
		text.interstitialText = new[] { "TutLine1", "TutLine2" };
		text.interstitialTitle = "TutTitle";
		GameFlowController.TutorialPhase game = new GameFlowController.TutorialPhase();
		game.phaseType = GameFlowController.TutorialPhase.Phase.Game;
		flow.tutorialPhases = new[] { text, game };
		flow.malUI = new GameObject("MalUI");
		flow.backgroundUI = new GameObject("Background");
		flow.interstitialTitleLabel = Add<UILabel>("Title");
		flow.transitionController = Add<TransitionController>("Transition");
		flow.transitionController.irisCover = new GameObject("Iris").transform;
		flow.levelSelectController = Add<LevelSelect>("LevelSelect");
		flow.tutorialUI = new GameObject("TutorialUI");
		// The tutorial UI starts inactive and carries a word balloon that waits for a manual tap,
		// along with the balloon's label.
		flow.tutorialUI.SetActive(false);
		flow.wordBalloon = flow.tutorialUI.AddComponent<WordBalloonController>();
		flow.wordBalloon.manuallyAdvanceText = true;
		flow.wordBalloon.descriptionText = flow.tutorialUI.AddComponent<UILabel>();
		// The Next button is a child with a collider; it advances the balloon and holds the
		// StopTutorial component on the tutorial UI.
		GameObject nextButton = new GameObject("Next");
		nextButton.transform.parent = flow.tutorialUI.transform;
		nextButton.AddComponent<BoxCollider>();
		TutorialTextScript next = nextButton.AddComponent<TutorialTextScript>();
		next.wordBalloon = flow.wordBalloon;
		next.stopTutorial = flow.tutorialUI.AddComponent<StopTutorial>();

		flow.StartTutorial();
		Engine.Run(0.2f);
		Assert.Equal("TutLine1", flow.wordBalloon.descriptionText.text);
		// Hidden and shown again, the balloon still waits for the tap.
		flow.tutorialUI.SetActive(false);
		flow.tutorialUI.SetActive(true);
		Engine.Run(0.2f);
		Assert.Equal("TutLine1", flow.wordBalloon.descriptionText.text);
		// One tap shows the second line, and menu changes are still allowed.
		next.SendMessage("OnClick");
		Engine.Run(0.2f);
		Assert.Equal("TutLine2", flow.wordBalloon.descriptionText.text);
		Assert.True(flow.CanChangeMenu);

		// The second tap ends the interstitial. Within one frame, menu changes are locked and a
		// transition has begun, with no exceptions raised.
		next.SendMessage("OnClick");
		Engine.Frame(Engine.FrameTime);
		Assert.False(flow.CanChangeMenu);
		Assert.True(flow.transitionController.TransitionInProgress);
		Assert.Empty(Engine.Exceptions);
	}
}
