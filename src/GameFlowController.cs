/*
 * Runs the game's screen flow as a stack of UI GameObjects. Pushes and pops are wrapped in fade or
 * iris transitions that run as coroutines, and a flag marks whether the top entry is a popup
 * layered over the screen beneath it. The mode setters choose which mode prefab is instantiated
 * when a game starts and save that choice. GameStartSequence irises out, activates the puzzle,
 * instantiates the prefab, loads the level and waits for the puzzle to report a game in progress
 * before irising back in. Game-over and tutorial exits tear the game down through EndGame, and the
 * transition methods set menuTransitionInProgress so that public push and pop calls are refused
 * until it clears; check CanChangeMenu first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The GameFlowController orchestrates transitions between the game's game mode, game-over, and main menu screens
// as well as initializing the game at start-up. It also controls sound and music.
// GameFlowController is intended to be a singleton, but this is not enforced. To access, use GameFlowController.GetInstance();

public class GameFlowController : MonoBehaviour {
	/// <summary>
	/// None is given -1 so it sits outside the other values, which count up from 0. GetModeString
	/// returns the "AnyMode" text for None, and also for Tutorial, which has no case there.
	/// </summary>
	public enum GameModeType
	{
		Normal,
		Timed,
		Survival,
		Tutorial,
		Easy,
		Zen,
		Quickplay,
		Fungus,
		Cupcake,
		None = -1
	};

	/// <summary>
	/// Serializable so an array of phases can be edited on the component in the Unity Inspector.
	/// gamePrefab is used by Game phases, and the two text fields are used through SetupTutorialUI
	/// for Interstitial phases. RunTutorial's switch has no Illustration case, so such a phase is
	/// passed over without waiting.
	/// </summary>
	[System.Serializable]
	public class TutorialPhase
	{
		public enum Phase
		{
			Game,
			Interstitial,
			Illustration
		}
		public Phase 	 phaseType;
		public GameObject gamePrefab;
		public string[]   interstitialText;
		public string	 interstitialTitle;
	}
	/// <summary>
	/// Key under which each Set*Mode method saves the mode's enum name, e.g. "Zen" after
	/// SetZenMode.
	/// </summary>
	private const string lastModeKey = "lastGameMode";

	public Puzzle puzzle;
	public GameObject normalModePrefab;
	public GameObject timedModePrefab;
	public GameObject survivalModePrefab;
	public GameObject easyModePrefab;
	public GameObject zenModePrefab;
	public GameObject quickplayModePrefab;
	public GameObject fungusModePrefab;
	public GameObject cupcakeModePrefab;

	public GameObject mainMenuUI;
	public GameObject gameOverUI;
	public GameObject tutorialUI;
	public GameObject storeUI;
	public GameObject coinsUI;
	public GameObject powerupsStoreUI;
	public GameObject perksStoreUI;
	public GameObject specialOffersStoreUI;
	public GameObject malwearStoreUI;

	public GameObject modeSelectUI;
	public GameObject stateSelectUI;
	public GameObject gameSetupUI;
	public GameObject missionsUI;
	public GameObject optionsUI;
	public GameObject moreStuffUI;
	public GameObject rewardsUI;
	public GameObject rewardsScene;
	public CurtainsController curtainsUI;		// This is a special case; I tried to generalise the curtains functions but you can't animate a disabled object, so just needs to be always on

	public GameObject leaderboardInfoPopup;
	public GameObject pauseUI;

	public GameObject backgroundUI;
	public GameObject malUI;
	public GameObject malTutorial;
	public GameObject malMainMenu;

	public AudioClip titleMusic;

	/// <summary>
	/// Prefab that GameStartSequence instantiates. It is set by the mode setters and PlayTutorial,
	/// and Start defaults it to easyModePrefab.
	/// </summary>
	private GameObject storedGameMode;	
	/// <summary>
	/// Tracks only the mode type. SetTutorialMode changes it without changing storedGameMode.
	/// </summary>
	private GameModeType gameMode;
	/// <summary>
	/// Live instance of the current mode prefab. It is destroyed before a new start, by
	/// StopTutorial and by GoToMainMenu.
	/// </summary>
	private GameObject lastMode;

	public LevelSelect levelSelectController;
	public GameObject gameCamera;
	public delegate void GameOverScreenReadyCallback();
	/// <summary>
	/// Invoked once per GameOverSequence, after the next screen has been pushed and the iris-in has
	/// begun but before it finishes.
	/// </summary>
	private List<GameOverScreenReadyCallback> gameOverReadyDelegates = new List<GameOverScreenReadyCallback>();

	public TransitionController transitionController;

	// Tutorial variables
	public TutorialPhase[] tutorialPhases;
	/// <summary>
	/// Set from outside through TutorialPhaseComplete. RunTutorial polls it every frame and clears
	/// it at the start of each phase.
	/// </summary>
	private bool tutorialPhaseComplete;
	private bool tutorialRunning;

	// Interstitial Tutorial controls
	public UILabel interstitialTitleLabel;
	public WordBalloonController wordBalloon;

	public enum NotificationLevel { None, DropDownOnly, Everything }
	private NotificationLevel notificationsAllowed;
	/// <summary>
	/// True when the top of screenStack was pushed without deactivating the screen under it. It
	/// decides whether pushes and pops fade, and whether the next push first pops the popup.
	/// </summary>
	private bool stackTopIsPopup = false;
	private bool menuTransitionInProgress = false;
	/// <summary>
	/// Bottom to top, this holds the screens the player backs through. Only the top is normally
	/// active, except that a popup keeps the screen beneath it shown.
	/// </summary>
	private Stack<GameObject> screenStack = new Stack<GameObject>();

	private static GameFlowController instance = null;

	public GameModeType GameMode { get { return gameMode; } }
	public static GameFlowController GetInstance()
	{
		return instance;
	}

	void Awake() 
	{
		// Only the first instance is expected. A second Awake still overwrites the static, so
		// GetInstance returns the most recent one.
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		instance = this;
		// Assigned through the property so that the starting level is logged too.
		NotificationsAllowed = NotificationLevel.Everything;
		stackTopIsPopup = false;
	}

	// *** accessors

	public GameModeType GetGameMode
	{
		get { return gameMode; }
	}

	public TransitionController Transition
	{
		get { return transitionController; }
	}

	public NotificationLevel NotificationsAllowed
	{
		get { return notificationsAllowed; }
		set { notificationsAllowed = value; Logger.Log("Notification Level Changed: " + value); }
	}

	public bool TutorialRunning
	{
		get { return tutorialRunning; }
	}

	public bool PopupShowing
	{
		get { return stackTopIsPopup; }
	}

	public bool CanChangeMenu
	{
		get { return !menuTransitionInProgress; }
	}

	public static string GetModeString(GameModeType mode)
	{
		string text = Localization.instance.Get("AnyMode");
		switch( mode )
		{
			case GameModeType.Normal:
				text = Localization.instance.Get("NormalModeLow");
				break;
			case GameModeType.Timed:
				text = Localization.instance.Get("TimedModeLow");
				break;
			case GameModeType.Survival:
				// Survival uses the "SkullModeLow" key; SetSurvivalModeTryItNow also uses the
				// "Skull" name.
				text = Localization.instance.Get("SkullModeLow");
				break;
			case GameModeType.Easy:
				text = Localization.instance.Get("EasyModeLow");
				break;
			case GameModeType.Cupcake:
				text = Localization.instance.Get("CupcakeModeLow");
				break;
			case GameModeType.Zen:
				text = Localization.instance.Get("ZenModeLow");
				break;
			case GameModeType.Quickplay:
				text= Localization.instance.Get("QuickplayModeLow");
				break;
			case GameModeType.Fungus:
				text = Localization.instance.Get("FungusModeLow");
				break;
		}
		return text;
	}

	// *** Store controls ***

	public void GoToCoinStore()
	{
		PushMenu( storeUI, null );
	}

	public void GoToTokens()
	{
		// The delegate runs after the store is activated but while the screen is still black, so
		// the store is already on special offers when it fades in.
		PushMenu( storeUI, delegate() { storeUI.GetComponentInChildren<StoreSelectionManager>().GoToSpecialOffers(); } );
	}

	public void RegisterGameOverScreenReadyCallback( GameOverScreenReadyCallback callback )
	{
		gameOverReadyDelegates.Add( callback );
	}

	public void UnregisterGameOverScreenReadyCallback( GameOverScreenReadyCallback callback )
	{
		gameOverReadyDelegates.Remove( callback );
	}

	// *** Menu controls ***

	public void DebugPrintStack()
	{
		if( Debug.isDebugBuild )
		{
			if( screenStack.Count > 0 )
			{
				foreach( GameObject menu in screenStack )
				{
					// Stack enumeration runs from top to bottom, so the first line logged is the
					// top screen.
					Logger.Log( menu.name + ((menu.activeInHierarchy) ? "(active)" : string.Empty ));
				}
				Logger.Log( "Top is " + screenStack.Peek().name );
			}
			else
			{
				Logger.Log( "(Screen stack is empty!)" );
			}
		}
	}

	public bool IsMenuCurrentTop( GameObject menu )
	{
		// On an empty stack topScreen stays null, so IsMenuCurrentTop(null) returns true and any
		// real menu returns false.
		GameObject topScreen = null;
		if( screenStack.Count > 0 )
		{
			topScreen = screenStack.Peek();
		}
		return ( topScreen == menu );
	}

	private void PushMenuImmediate( GameObject menu, bool deactivateCurrent )
	{
		PushMenuToStack( menu, deactivateCurrent );
	}

	/// <summary>
	/// The stack is changed only while the screen is black, and only after the fade-out finishes.
	/// PushMenu always passes deactivateCurrent true, so the flag ends up false and both fades run.
	/// </summary>
	private IEnumerator DoPushMenu( GameObject menu, bool deactivateCurrent, System.Action postEnableDelegate, System.Action postTransitionDelegate )
	{
		menuTransitionInProgress = true;
		if( deactivateCurrent )
		{
			transitionController.FadeGameToBlack();
			while( transitionController.TransitionInProgress ) yield return null;
		}

        PushMenuToStack( menu, deactivateCurrent );

		// Runs with the new menu already active but still hidden by black, so setup done here is
		// never seen half-finished.
		if( postEnableDelegate != null ) postEnableDelegate();

        if (!stackTopIsPopup)
        {
            transitionController.FadeBlackToGame();
            while (transitionController.TransitionInProgress) yield return null;
        }

        menuTransitionInProgress = false;

        // Runs after the flag is cleared, so it may start another push or pop itself.
        if( postTransitionDelegate != null ) postTransitionDelegate();
	}

	private void PushMenuToStack( GameObject menu, bool deactivateCurrent )
	{
		// If menu is already on top, nothing is pushed. Otherwise a popup on top is popped first,
		// so at most one popup is stacked. Example: stack [main, popupA], push B with
		// deactivateCurrent true: popupA is hidden and popped, main is hidden, and B is pushed and
		// shown.
		if( !IsMenuCurrentTop( menu ) )
		{
			if( screenStack.Count > 0 )
			{
				if( stackTopIsPopup )
				{
					// we need to remove the currently open popup before opening a new popup
					GameObject popup = screenStack.Pop();
					Utils.SetActiveRecursively( popup, false );
					Logger.Log( "Popping menu " + popup.name + " to make room for a new popup" );
                }

				if( screenStack.Count > 0 && deactivateCurrent )
				{
					Utils.SetActiveRecursively( screenStack.Peek(), false );
				}
			}
			
			Logger.Log( "Pushing menu " + menu.name );
			screenStack.Push( menu );
			Utils.SetActiveRecursively( menu, true );
		}
		else if( screenStack.Peek() && !screenStack.Peek().activeInHierarchy )
		{
			Utils.SetActiveRecursively( screenStack.Peek(), true );
		}
		// This is set on both branches, so re-pushing the current top also changes its popup
		// status.
		stackTopIsPopup = !deactivateCurrent;
    }

	public void PushMenu( GameObject menu, System.Action postEnableDelegate, System.Action postTransitionDelegate = null )
	{
		Logger.Assert(!menuTransitionInProgress, "Menu can't be pushed while another transition is already in progress!" );
		if( !menuTransitionInProgress )
		{
			StartCoroutine( DoPushMenu( menu, true, postEnableDelegate, postTransitionDelegate ) );
		}
	}

	/// <summary>
	/// Popups change the stack at once, with no fade and no transition flag.
	/// </summary>
	public void PushPopupMenu( GameObject menu )
	{
		Logger.Assert(!menuTransitionInProgress, "Menu can't be pushed while another transition is already in progress!" );
		if( !menuTransitionInProgress )
		{
			if( stackTopIsPopup )
			{
				// The error is only logged. The push still goes ahead, and PushMenuToStack then
				// replaces the showing popup.
				Logger.Error( "Can't push a pop-up (" + menu.name + ") on top of an already-showing pop-up (" + screenStack.Peek().name + ")" );
			}
			PushMenuToStack( menu, false );
		}
	}

	private IEnumerator DoPopMenu( System.Action postTransitionDelegate )
	{
		// Captured before PopMenuFromStack resets the flag, because it decides below whether a
		// fade-in is needed.
		bool wasPopup = stackTopIsPopup;
		// A popup is popped at once and menuTransitionInProgress is left alone. StartCoroutine
		// runs up to the first yield, so the pop finishes before PopMenu returns.
		if( !stackTopIsPopup )
		{
			menuTransitionInProgress = true;
			transitionController.FadeGameToBlack();
			while( transitionController.TransitionInProgress ) yield return null;
		}

        PopMenuFromStack();

		// For a full screen this runs on black, before the fade-in, unlike push's
		// postTransitionDelegate, which runs after it.
		if( postTransitionDelegate != null ) postTransitionDelegate();
		if( !wasPopup )
		{
	        transitionController.FadeBlackToGame();
	        while( transitionController.TransitionInProgress ) yield return null;
	        
			menuTransitionInProgress = false;
		}
	}

	private void PopMenuFromStack()
	{
        if( screenStack.Count > 0 )
        {
            GameObject oldMenu = screenStack.Pop();
            Utils.SetActiveRecursively( oldMenu, false );
            Logger.Log( "Popping menu " + oldMenu.name );
        }

		if( screenStack.Count > 0 )
		{
			// The screen under the popped one may have been deactivated by the push that covered
			// it, so it is reactivated here.
			if( !screenStack.Peek().activeInHierarchy )
			{
				Utils.SetActiveRecursively( screenStack.Peek(), true );
			}
		}
		else
		{
			Logger.Error( "Screen stack is empty and can't go back!" ); 
			// With nothing left to return to, the main menu is pushed through the normal fading
			// push.
			PushMenu( mainMenuUI, null );
		}

        stackTopIsPopup = false;
    }

	public void PopMenu( System.Action postTransitionDelegate )
	{
		Logger.Assert(!menuTransitionInProgress, "Menu can't be pushed while another transition is already in progress!" );
		if( !menuTransitionInProgress )
		{
			StartCoroutine( DoPopMenu( postTransitionDelegate ) );
		}
	}

	private void PopMenuImmediate()
	{
		PopMenuFromStack();
	}
	
	// On startup, set up the level select and make sure the required prefabs for levels and modes are loaded
	IEnumerator Start()
	{
		storedGameMode = easyModePrefab; 
		// Waits one frame before touching the puzzle, the camera and other singletons.
		yield return null;

		Utils.SetActiveRecursively( puzzle.gameObject, false );
		Utils.SetActiveRecursively( gameCamera, false );

		MusicDirector.GetInstance().Play( titleMusic );
		// Pushed directly rather than through PushMenu, so the main menu is the stack's base
		// without any transition.
		screenStack.Push( mainMenuUI );

        long tutorialDone = Statistics.GetInstance().GetLong(StatNames.TutorialGamesPlayed);
        // A zero tutorial count means a first launch: the headphones are granted and worn, then
        // the tutorial runs over the main menu entry.
        if (tutorialDone == 0)
		{
            //Unlock the red earphones
            Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.MalwearHeadphones, 1);

            //Change to the red earphones
            MalWearManager.GetInstance().ChangeWear(MalWearManager.MalWearNames.Headphones);

            StartTutorial( );
		}
		else if( Statistics.GetInstance().GetLong(StatNames.TutorialGamesPlayed) > 0 && Statistics.GetInstance().GetLong(StatNames.TotalGamesPlayed) >= 1 ) {

			TipManager.GetInstance().ChooseTip();
			yield return null;
			
		}
		else
		{
			Utils.SetActiveRecursively( mainMenuUI, true );
		    yield return null;
		}
    }

    public void StartGameMode()
	{
		// The previous mode instance is reset and destroyed so that only one mode instance exists
		// at a time.
		if (lastMode)
		{
			puzzle.ResetGame();
			Destroy( lastMode );
			lastMode = null;
		}

		StartCoroutine(GameStartSequence());
	}

	private IEnumerator GameStartSequence()
	{
		// Set for the whole start, so menu pushes and pops are refused until the iris-in
		// completes.
		menuTransitionInProgress = true;
		transitionController.IrisGameToBlack();
		while( transitionController.TransitionInProgress ) yield return null;

		Utils.SetActiveRecursively( puzzle.gameObject, true );
		Utils.SetActiveRecursively( puzzle.Score.powerupFXParent, true );

		// Runs after the iris-out, so the menus disappear behind black.
		HideMenus();
		yield return null;

		lastMode = Instantiate(storedGameMode, Vector3.zero, Quaternion.identity) as GameObject;
		levelSelectController.Load();

		yield return null;
		// puzzle.Rules is read one frame after the mode prefab is instantiated and the level is
		// loaded.
		levelSelectController.SetEnvironmentIndex(puzzle.Rules.GetStartingEnvironmentIndex());
		ShowBackgroundTiles(false);
		Utils.SetActiveRecursively( gameCamera, true );

		// The iris does not open until the puzzle reports a running game.
		while(!puzzle.GameInProgress)
			yield return null;

		System.GC.Collect(); //shut it, garbage collector! I'm waitin!
		transitionController.IrisBlackToGame();
		// During play, only drop-down notifications are allowed.
		NotificationsAllowed = NotificationLevel.DropDownOnly;
		while(transitionController.TransitionInProgress)
			yield return null;

		menuTransitionInProgress = false;
	}

	public void TutorialPhaseComplete()
	{
		tutorialPhaseComplete = true;
	}

    public void StartTutorial()
    {
        // Started by name so that StopTutorial can stop it with StopCoroutine("RunTutorial");
        // Unity only stops coroutines by name when they were started by name.
        StartCoroutine("RunTutorial");
    }

	/// <summary>
	/// Sets the prefab and type like a mode setter but saves nothing under lastModeKey, so the
	/// tutorial never becomes the remembered mode.
	/// </summary>
	private void PlayTutorial(GameObject modePrefab)
	{
		tutorialPhaseComplete = false;
		storedGameMode = modePrefab;
		gameMode = GameModeType.Tutorial;
		levelSelectController.ChangeLevelTutorial();
		StartGameMode();
	}

	public void StopTutorial()
	{
		tutorialRunning = false;
		// A popup pop is synchronous and leaves menuTransitionInProgress false, so the fading
		// PopMenu below is still allowed.
		if( PopupShowing )
		{
			PopMenu( null );
		}
		Logger.Assert( screenStack.Peek() == tutorialUI, "Some other UI is showing, can't end tutorial!" );
		StopCoroutine( "RunTutorial" );
		Unpause();
		// The game is ended, the mode instance destroyed and the title state restored in the
		// delegate while the screen is black, before tutorialUI's underlying screen fades in.
		PopMenu( delegate() 
		{
			if( Puzzle.GetPuzzle().GameInProgress )
			{
				EndGame();
                QualityControlManager.GetInstance().StopSampling();
            }
			if( lastMode != null )
			{
				Destroy( lastMode );
				lastMode = null;
			}

			ShowBackgroundTiles( true );
			MusicDirector.GetInstance().Play( titleMusic );
			NotificationsAllowed = NotificationLevel.Everything;
		} );    	
	}

	// *** Notification controls ***

	public IEnumerator WaitForPopup( PopupWindow popup, NotificationLevel previousLevel )
	{
		// Polls once per frame until the popup reports it is no longer visible.
		while( popup.Visible() )
		{
			yield return null;
		}
		popup.Hide();

		// The previous notification level is restored only after the pop's transition, inside the
		// delegate.
		GetInstance().PopMenu( delegate() 
		{
			GetInstance().NotificationsAllowed = previousLevel;
			UnlockManager.GetInstance().AcknowledgedNotification();
		} );
	}

	public void NotifySetMode( string notification)
	{
		// The notification argument is not read; only the acknowledgement is made.
		UnlockManager.GetInstance().AcknowledgedNotification();
	}

	// *** Game setup controls ***
	
	public void SetEasyMode()
	{
		// Each Set*Mode method pairs a prefab with its type and saves the type's name, e.g.
		// SetEasyMode saves "Easy" under lastModeKey.
		storedGameMode = easyModePrefab;
		gameMode = GameModeType.Easy;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}
	
	public void SetQuickplayMode()
	{
		storedGameMode = quickplayModePrefab;
		gameMode = GameModeType.Quickplay;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}

	public void SetFungusMode()
	{
		storedGameMode = fungusModePrefab;
		gameMode = GameModeType.Fungus;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}

	public void SetFungusModeTryItNow()
	{
		// Each *TryItNow method selects the mode, records in BooleanStore that the mode was
		// clicked, and acknowledges the pending notification.
		SetFungusMode();
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.FungusModeClicked, true);
		NotifySetMode("TryFungusMode");
	}

	public void SetCupcakeMode()
	{
		storedGameMode = cupcakeModePrefab;
		gameMode = GameModeType.Cupcake;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}

	public void SetCupcakeModeTryItNow()
	{
		SetCupcakeMode();
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.CupcakeModeClicked, true);
		NotifySetMode("TryCupcakeMode");
	}

	public void SetZenMode()
	{
		storedGameMode = zenModePrefab;
		gameMode = GameModeType.Zen;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}
	
	public void SetTimedMode()
	{
		storedGameMode = timedModePrefab;
		gameMode = GameModeType.Timed;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}
	
	public void SetTimedModeTryItNow()
	{
		SetTimedMode();
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.TimedModeClicked, true);
		NotifySetMode("TryTimedMode");
	}

	public void SetSurvivalMode()
	{
		storedGameMode = survivalModePrefab;
		gameMode = GameModeType.Survival;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}
	
	public void SetSurvivalModeTryItNow()
	{
		SetSurvivalMode();
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.SurvivalModeClicked, true);
		NotifySetMode("TrySkullMode");
	}
	
	public void SetEasyModeTryItNow()
	{
		SetEasyMode();
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.EasyModeClicked, true);
		NotifySetMode("TryEasyMode");
	}
	
	public void SetNormalMode()
	{
		storedGameMode = normalModePrefab;
		gameMode = GameModeType.Normal;
		LocalStorage.Save(lastModeKey, gameMode.ToString());
	}

	public void SetNormalModeTryItNow()
	{
		SetNormalMode();
		BooleanStore.GetInstance().Set(BooleanStore.BooleanName.NormalModeClicked, true);
		NotifySetMode("TryExpertMode");
	}

	public void SetTutorialMode()
	{
		// Leaves storedGameMode and the saved mode unchanged; PlayTutorial supplies the tutorial
		// prefab itself.
		gameMode = GameModeType.Tutorial;
	}

	public void SetMode( GameModeType mode )
	{
		// None has no case, so SetMode(None) changes nothing.
		switch( mode )
		{
		case GameModeType.Normal:
			SetNormalMode();
			break;
		case GameModeType.Timed:
			SetTimedMode();
			break;
		case GameModeType.Survival:
			SetSurvivalMode();
			break;
		case GameModeType.Tutorial:
			SetTutorialMode();
			break;
		case GameModeType.Easy:
			SetEasyMode();
			break;
		case GameModeType.Zen:
			SetZenMode();
			break;
		case GameModeType.Quickplay:
			SetQuickplayMode();
			break;
		case GameModeType.Fungus:
			SetFungusMode();
			break;
		case GameModeType.Cupcake:
			SetCupcakeMode();
			break;
		}
	}

	// Transitions ***

	public void RestartGame()
	{
		stackTopIsPopup = true; // so fade is instant
		puzzle.scoreController.ShowColumnWarning( false );
		Unpause();
		// StartGameMode destroys the running mode and replays GameStartSequence. There, HideMenus
		// sees the flag set above and pops the top screen as a popup, e.g. the pause menu, then
		// hides the one beneath.
		StartGameMode();
	}

	public void GoToMainMenu()
	{
		Logger.Assert(!menuTransitionInProgress, "Can't go to main menu while another transition is already in progress!" );
		if( !menuTransitionInProgress )
		{
			// Remembered before Clear, because Clear drops the entries without deactivating them.
			// The screen is hidden later in the delegate while the display is black.
			GameObject topScreen = (screenStack.Count > 0) ? screenStack.Peek() : null;
			screenStack.Clear();
			PushMenu( mainMenuUI, delegate() 
			{
				if( lastMode )
				{
					EndGame();
					Destroy( lastMode );
					lastMode = null;
					// The score controller's countdown coroutine is stopped by name so it cannot
					// start a game after the mode is destroyed.
					Puzzle.GetPuzzle().scoreController.StopCoroutine( "StartNewGameReadySetGo" );
				}
				if( topScreen != null )
				{
					Utils.SetActiveRecursively( topScreen, false );
					Logger.Log( "Popping menu " + topScreen.name + " and all others to return to main menu." );
				}
				stackTopIsPopup = false;
		        Utils.SetActiveRecursively( backgroundUI, true);
		        MusicDirector.GetInstance().Play(titleMusic);
			});
		}
	}

	// *** Rewards ***

	public void GoToRewards()
	{
		Logger.Assert(!menuTransitionInProgress, "Rewards can't be pushed while another transition is already in progress!" );
		if( !menuTransitionInProgress )
		{
			// All notifications are blocked for the whole rewards visit.
			NotificationsAllowed = NotificationLevel.None;

			PushMenu( rewardsUI, delegate() 
			{
				ShowBackgroundTiles( false );
				Utils.SetActiveRecursively( rewardsScene, true );
				Utils.SetActiveRecursively( curtainsUI.gameObject, true );
				curtainsUI.Open();
			} );
		}
	}

	// *** Pause menu ***

	public void GoToPauseMenu( System.Action postTransitionDelegate )
	{
		Pause();
		PushMenu( pauseUI, delegate() 
		{
			Utils.SetActiveRecursively( puzzle.Score.powerupFXParent, false );
			ShowBackgroundTiles( true );
			puzzle.Score.HideHUDImmediately();
			PowerupManager.GetInstance().HidePowerups();
		}, postTransitionDelegate );
	}

	public void ClosePauseMenu()
	{
		Unpause();
		PopMenu( delegate() 
		{
			HideMenus();
			puzzle.Score.ShowHUD();
			ShowBackgroundTiles( false );
			Utils.SetActiveRecursively( Puzzle.GetPuzzle().Score.powerupFXParent, true );
			PowerupManager.GetInstance().ShowPowerups();
		} );
	}

	public bool IsPauseShowing()
	{
		return IsMenuCurrentTop( pauseUI );
	}

	public bool RewardsActive()
	{
	  // Reads the rewards scene's active state, not the screen stack.
	  return rewardsScene.gameObject.activeInHierarchy;
	}

	public void CloseRewards()
	{
		StartCoroutine( EndRewardsSequence() );
	}

	private IEnumerator EndRewardsSequence()
	{
		// The curtains must finish closing before the iris starts.
		curtainsUI.Close();
		while( curtainsUI.Animating() ) yield return null;

		transitionController.IrisGameToBlack();
		while( transitionController.TransitionInProgress ) yield return null;

		Utils.SetActiveRecursively( rewardsScene, false );
		Utils.SetActiveRecursively( curtainsUI.gameObject, false );
		// Removes rewardsUI without a fade because the iris already covers the screen.
		// NotificationsAllowed stays at the None set by GoToRewards.
		PopMenuImmediate();
		ShowBackgroundTiles( true );

		transitionController.IrisBlackToGame();
		while( transitionController.TransitionInProgress ) yield return null;
	}

	public void EndGame()
	{
		// Clears any pause first so that time and looping sounds resume even when the game is
		// ended from the pause menu.
		Unpause();
		
		Utils.SetActiveRecursively ( malUI, true );
		puzzle.ResetGame();
		puzzle.scoreController.ResetScore();
		puzzle.scoreController.ResetTime();
		puzzle.scoreController.ShowColumnWarning( false );
		// clear out the environment, so nothing fades around the game over screen
		Utils.SetActiveRecursively(puzzle.gameObject, false);
		levelSelectController.HideEnvironment();
		Utils.SetActiveRecursively ( gameCamera, false );
		ShowBackgroundTiles( true );
	}

	private IEnumerator GameOverSequence( GameObject nextScreen, NotificationLevel newNotificationLevel )
	{
		// The game is torn down only after the iris is fully closed.
		transitionController.IrisGameToBlack();
		while( transitionController.TransitionInProgress ) yield return null;

		yield return null;
		EndGame();
		// Make sure anything else on this screen is off too. This is the only transition where we don't have any
		// overlapping screens, to make sure the pop up doesn't flash up for a split second.
		PushMenuImmediate( nextScreen, true );

		// Waits for the asset unload to finish while the screen is still black.
		yield return Resources.UnloadUnusedAssets();
		transitionController.IrisBlackToGame();

		for(int x = 0, delCount = gameOverReadyDelegates.Count; x < delCount; x++)
			gameOverReadyDelegates[x]();

		MusicDirector.GetInstance().Play(titleMusic);

		while( transitionController.TransitionInProgress ) yield return null;

		// The new level applies only once the iris-in has finished, so nothing drops in during the
		// transition.
		NotificationsAllowed = newNotificationLevel;
	}

	public void GameOver()
	{
		// Notifications are blocked until GameOverSequence sets the level at its end.
		NotificationsAllowed = NotificationLevel.None;

		if( MissionManager.GetInstance().GetMissionsComplete() || MissionManager.GetInstance().GetNewMissionsCompleted() )
		{
			// this is an awful hack: in order for the notif to happen before the screen is up, I need to pop the screen
			// onto the stack early so it doesn't pop up at the unmatched time, during the fade in. Then the notif can clear itself.
			// but this is an awful hack for all the reasons you can think of.
			PushMenuImmediate( gameOverUI, true );
			// gameOverUI was pushed as a full screen, so the flag is false and HideMenus only
			// deactivates it, keeping it on the stack. missionsUI then stacks above it, and
			// popping missions returns to the game-over screen.
			HideMenus();

			StartCoroutine( GameOverSequence( missionsUI, NotificationLevel.DropDownOnly ) );

			// Also sets the level field on the missions screen's SetNotificationLevel component,
			// if one is found in its children.
			SetNotificationLevel set = missionsUI.GetComponentInChildren<SetNotificationLevel>();
			if( set != null )
			{
				set.level = NotificationLevel.DropDownOnly;
			}
			else
			{
				Logger.Log( "could not find missions Set note!!!" );
			}
		}
		else
		{
			StartCoroutine( GameOverSequence( gameOverUI, NotificationLevel.DropDownOnly ) );
		}
	}

	public void Pause()
	{
		// Pause and Unpause are paired: time is stopped and resumed, and looping sounds are paused
		// and unpaused together.
		TimeManager.GetInstance().StopTime();
		AudioDirector.GetDirector().PauseLoopingSound(true);
	}

	public void Unpause()
	{
		TimeManager.GetInstance().ResumeTime();
		AudioDirector.GetDirector().PauseLoopingSound(false);
	}

    // Some transitions require changing one screen at a time. When these help screens are done,
    // clear all screens to return to main menu and hide the background tiles so the game
    // can be restarted.
    public void HideMenus()
    {
        // With a popup on top, the popup is hidden and popped and the screen beneath is hidden
        // too. With a full screen on top, that screen is only deactivated and stays on the stack.
        if( screenStack.Count > 0 )
        {
            Utils.SetActiveRecursively( screenStack.Peek(), false );
            if( stackTopIsPopup )
            {
				Logger.Log( "Popping menu " + screenStack.Peek().name + " to hide menus." );
				screenStack.Pop();
				Utils.SetActiveRecursively( screenStack.Peek(), false );
			}
			stackTopIsPopup = false;
        }
	}

    public void ShowMenus()
    {
        if( screenStack.Count > 0 )
        {
            // Reactivates only the top entry, not a screen beneath a popup.
            Utils.SetActiveRecursively( screenStack.Peek(), true );
        }
	}

	public void ShowBackgroundTiles( bool on )
	{
		Utils.SetActiveRecursively( backgroundUI, on );
	}

	public void ShowMalPortrait (bool show)
	{
		
		// Each ShowMal* method checks that its object is assigned, then toggles it and resyncs the
		// matching UI held by MalWearManager.
		if (malUI)
		{
			Utils.SetActiveRecursively ( malUI, show ) ;
			MalWearManager.GetInstance().malUI.ResyncVisibility(show);
		}
	}

	public void ShowMalTutorial (bool show)
	{
		
		if (malTutorial)
		{
			Utils.SetActiveRecursively ( malTutorial, show ) ;
			MalWearManager.GetInstance().malTutorialUI.ResyncVisibility(show);
		}
	}

	public void ShowMalMainMenu (bool show)
	{
		
		if (malMainMenu)
		{
			Utils.SetActiveRecursively ( malMainMenu, show ) ;
			MalWearManager.GetInstance().malMainMenuUI.ResyncVisibility(show);
		}
	}



	// *** Tutorial ***

	private void SetupTutorialUI( TutorialPhase phase )
	{
		// The title is a localization key and is translated here. The balloon's text sequence is
		// passed unchanged.
		interstitialTitleLabel.text = Localization.instance.Get( phase.interstitialTitle );
		wordBalloon.TextSequence = phase.interstitialText;
	}

	private IEnumerator RunTutorial()
	{
		tutorialRunning = true;
		
		NotificationsAllowed = NotificationLevel.DropDownOnly;
		Utils.SetActiveRecursively(malUI, false);

		// Only an opening interstitial is pushed here. Later interstitials are shown through
		// GameOverSequence as each game phase ends.
		if( tutorialPhases[0].phaseType == TutorialPhase.Phase.Interstitial )
        {
	        SetupTutorialUI( tutorialPhases[0] );
	        PushMenuImmediate( tutorialUI, true );
	        ShowBackgroundTiles( true ); 
		}

		for( int phaseIndex = 0; phaseIndex < tutorialPhases.Length; ++phaseIndex )
		{
			TutorialPhase currentPhase = tutorialPhases[ phaseIndex ];
			tutorialPhaseComplete = false;

			switch( currentPhase.phaseType )
			{
                case TutorialPhase.Phase.Game:
                    QualityControlManager.GetInstance().ResetQuality();
                    // QualityControlManager is reset before each game phase. When the next phase
                    // is an interstitial, SetSampledQuality is applied after the transition to it.
                    PlayTutorial( currentPhase.gamePrefab );
                    while( !tutorialPhaseComplete ) yield return null;

                    // Run a transition out to either another tutorial interstitial or the game setup screen 
                    if( phaseIndex + 1 < tutorialPhases.Length && tutorialPhases[ phaseIndex + 1 ].phaseType == TutorialPhase.Phase.Interstitial )
                    {
                        SetupTutorialUI( tutorialPhases[ phaseIndex + 1 ] );
                        StartCoroutine( GameOverSequence( tutorialUI, NotificationLevel.DropDownOnly ) );
                        while( transitionController.TransitionInProgress ) yield return null;

                        QualityControlManager.GetInstance().SetSampledQuality();
                    }
                    else if( phaseIndex + 1 >= tutorialPhases.Length )
                    {
                        // After the last game phase, the flow goes to game setup with every
                        // notification allowed. When the next phase is neither an interstitial nor
                        // absent, no transition starts here.
                        StartCoroutine( GameOverSequence( gameSetupUI, NotificationLevel.Everything ) );
                    }
                    break;

				case TutorialPhase.Phase.Interstitial:
                    Utils.SetActiveRecursively(malUI, false);
                    ShowBackgroundTiles( true );
					while( !tutorialPhaseComplete ) yield return null;

					// Run a transition out to either another tutorial or if this is the last tutorial set, the game setup screen 
                    if( phaseIndex + 1 < tutorialPhases.Length && tutorialPhases[ phaseIndex + 1 ].phaseType == TutorialPhase.Phase.Game )
                    {
                        // The next Game phase's PlayTutorial runs the iris transition out of this
                        // interstitial.
                        break; // transition will happen after setting up next game phase
                    }
                    else
                    {
						// The count is recorded only on the first completion, going from 0 to 1,
						// so the next launch's Start skips the tutorial.
						if( Statistics.GetInstance().GetLong( StatNames.TutorialGamesPlayed ) == 0 )
						{
							Statistics.GetInstance().Record( StatNames.TutorialGamesPlayed, 1 );
							Analytics.LogEventWithValue( Analytics.Event.GameRank, 0 );
							MissionManager.GetInstance().NotifyStatsUpdated();
						}
						// Fades tutorialUI off the stack and restores title music, background and
						// full notifications on black.
						PopMenu( delegate()
						{
							MusicDirector.GetInstance().Play( titleMusic );

							ShowBackgroundTiles( true );
							NotificationsAllowed = NotificationLevel.Everything;
						} );
                    }

                    break;
			}
		}

		// Reached only when every phase completes; StopTutorial clears the flag itself when it
		// stops the coroutine early.
		tutorialRunning = false;
	}
}
