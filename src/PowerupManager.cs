/*
 * Spawns the powerup buttons, the freeze-drop button and the perk objects for each puzzle game,
 * and tears them down again. Start registers NewGame and ResetGame with the puzzle, so the puzzle
 * drives the cycle. NewGame calls AssignIngamePowerup to choose a prefab for each slot into the
 * gamePowerup fields, then instantiates each chosen prefab into the matching ingamePowerup field;
 * ResetGame destroys those instances, the freeze-drop button and the perks. An owned powerup's
 * prefab is looked up in unlockMap, which Awake fills from powerupButtons, so Awake must run
 * before a game starts. Other objects reach the manager through GetInstance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupManager : MonoBehaviour
{
	// Singleton instance
	private static PowerupManager instance = null;
	
	public Puzzle puzzle;
	
	// Internal variable that assigns which button to spawn
	private GameObject gamePowerup1;
	private GameObject gamePowerup2;
	private GameObject gamePowerup3;
	private GameObject gamePowerup4;
	
	// Track the spawned buttons
	private GameObject ingamePowerup1;
	private GameObject ingamePowerup2;
	private GameObject ingamePowerup3;
	private GameObject ingamePowerup4;

	// External variables that spawns the ingame button prefabs
	public GameObject buyFreezeDrop;
	public GameObject locFreezeDrop;
	public GameObject freezeDropParent;
	
	/// <summary>
	/// Created by NewGame outside Tutorial mode; RemoveFreezeDrop, HidePowerups, ShowFreezeDrop and
	/// ShowPowerups act on it.
	/// </summary>
	private GameObject spawnedFreezeDropButton;
	
	public GameObject ingameSlot1;
	public GameObject ingameSlot2;
	public GameObject ingameSlot3;
	public GameObject ingameSlot4;

	public GameObject lockedPowerup;
	
	/// <summary>
	/// Per-mode lists: index i of the list for the current mode fills slot i+1, and only indices 0
	/// to 3 reach a slot.
	/// </summary>
	public TransactionalNames[] normalPowerups;
	public TransactionalNames[] timedPowerups;
	public TransactionalNames[] skullPowerups;
	public TransactionalNames[] fungusPowerups;
		
	/// <summary>
	/// Perk objects made by NewGame; ResetGame destroys them and empties the list.
	/// </summary>
	private List<GameObject> spawnedPerks = new List<GameObject>();
	/// <summary>
	/// Maps an owned powerup's stat to its button prefab.
	/// </summary>
	private Dictionary<TransactionalNames, GameObject> unlockMap = new Dictionary<TransactionalNames, GameObject>();
	
	public Vector3 scaleOfButtons;
	
	public GameObject powerupParent;
	public GameObject powerupParentLeftSide;

	private void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
		instance = this;
		
		// A stat listed twice in powerupButtons keeps the button of its last entry, since the
		// indexer overwrites.
		for (int i = 0; i < powerupButtons.Length; i++)
		{
			unlockMap[powerupButtons[i].powerupStat] = powerupButtons[i].powerupButton;
		}
	}
	
	private void Start()
	{
		this.gamePowerup1 = null;
		this.gamePowerup2 = null;
		this.gamePowerup3 = null;
		this.gamePowerup4 = null;
		this.ingamePowerup1 = null;
		this.ingamePowerup2 = null;
		this.ingamePowerup3 = null;
		this.ingamePowerup4 = null;
		
		this.newGameCallback = new Puzzle.NewGameCallback(this.NewGame);
		this.puzzle.RegisterNewGameCallback(this.newGameCallback);
		this.resetGameCallback = new Puzzle.ResetGameCallback(this.ResetGame);
		this.puzzle.RegisterResetGameCallback(this.resetGameCallback);
		
		// AssignIngamePowerup reads the mode again before every game, so each game uses the mode
		// current at that time.
		this.gameFlow = GameFlowController.GetInstance();
		this.gameMode = gameFlow.GetGameMode;
	}
	
	private int numberOfPowerups;
	private Puzzle.NewGameCallback newGameCallback;
	private Puzzle.ResetGameCallback resetGameCallback;
	
	public static PowerupManager GetInstance()
	{
		return instance;
	}
	
	// Assigns which button is ingame
	public void AssignIngamePowerup()
	{
		this.gameFlow = GameFlowController.GetInstance();
		this.gameMode = gameFlow.GetGameMode;
		this.gamePowerup1 = null;
		this.gamePowerup2 = null;
		this.gamePowerup3 = null;
		this.gamePowerup4 = null;

		// Example: with normalPowerups holding A, B and C, A owned twice, B not at all and C once,
		// slot 1 gets A's button, slot 2 lockedPowerup, slot 3 C's button and slot 4 stays null,
		// so three buttons spawn. Tutorial, and any mode not listed, leave all four slots null.
		switch (this.gameMode) {		
		case GameFlowController.GameModeType.Normal:
        case GameFlowController.GameModeType.Easy:
		case GameFlowController.GameModeType.Zen:
		case GameFlowController.GameModeType.Quickplay:
        case GameFlowController.GameModeType.Cupcake:
			for (int i = 0; i < this.normalPowerups.Length; i++)
            {
				// A count above zero counts as owned; zero or less gets the locked placeholder.
				if (Statistics.GetInstance().GetTransactional(this.normalPowerups[i]) > 0)
                {
					SetupIngamePowerup(this.normalPowerups[i], i);
				}
				else 
				{
					SetupLockedPowerup(i);
				}
			}
			break;
		case GameFlowController.GameModeType.Fungus:

			for (int i = 0; i < this.fungusPowerups.Length; i++)
            {
				if (Statistics.GetInstance().GetTransactional(this.fungusPowerups[i]) > 0)
                {
					SetupIngamePowerup(this.fungusPowerups[i], i);
				}
				else 
				{
					SetupLockedPowerup(i);
				}
			}
			break;
		case GameFlowController.GameModeType.Survival:
			for (int i = 0; i < this.skullPowerups.Length; i++)
            {
				if (Statistics.GetInstance().GetTransactional(this.skullPowerups[i]) > 0)
                {
					SetupIngamePowerup(this.skullPowerups[i], i);
				}
				else 
				{
					SetupLockedPowerup(i);
				}
			}
			break;
		case GameFlowController.GameModeType.Timed:
			for (int i = 0; i < this.timedPowerups.Length; i++)
            {
				if (Statistics.GetInstance().GetTransactional(this.timedPowerups[i]) > 0)
                {
					SetupIngamePowerup(this.timedPowerups[i], i);
				}
				else 
				{
					SetupLockedPowerup(i);
				}
			}
			break;
		case GameFlowController.GameModeType.Tutorial:
			break;
        }
	}

	/// <summary>
	/// Slots outside 0 to 3 fall through the switch and change nothing.
	/// </summary>
	private void SetupLockedPowerup(int slot) 
	{
		// Assigns the button to spawn
		switch (slot)
		{
		case 0:
			gamePowerup1 = lockedPowerup;
			break;
		case 1:
			gamePowerup2 = lockedPowerup;
			break;
		case 2:
			gamePowerup3 = lockedPowerup;
			break;
		case 3:
			gamePowerup4 = lockedPowerup;
			break;				
		}
	}

	public void SetupIngamePowerup(TransactionalNames stat, int slot)
	{
		// Throws KeyNotFoundException if stat has no entry in powerupButtons.
		GameObject button = unlockMap[stat];

		// Assigns the button to spawn
		switch (slot)
		{
		case 0:
			gamePowerup1 = button;
			break;
		case 1:
			gamePowerup2 = button;
			break;
		case 2:
			gamePowerup3 = button;
			break;
		case 3:
			gamePowerup4 = button;
			break;				
		}
	}
	
	/// <summary>
	/// Clears the prefab chosen for a slot without touching a button already spawned from it;
	/// NewGame reassigns every slot through AssignIngamePowerup before spawning.
	/// </summary>
	public void RemoveIngamePowerup(int slot)
	{
		switch (slot)
		{
		case 0:
			gamePowerup1 = null;
			break;
		case 1:
			gamePowerup2 = null;
			break;
		case 2:
			gamePowerup3 = null;
			break;
		case 3:
			gamePowerup4 = null;
			break;				
		}
	}

	public void RemoveFreezeDrop()
	{
		// Skips when no button was spawned, as in Tutorial mode.
		if (this.spawnedFreezeDropButton)
			Destroy (this.spawnedFreezeDropButton);
	}
	
	public PowerupPerkDistributor[] powerupPerkList;
	
	public void NewGame(Puzzle puzzle)
	{
		this.AssignIngamePowerup();
		// Uses the mode AssignIngamePowerup just read, so Tutorial games get no freeze-drop
		// button.
		if (gameMode != GameFlowController.GameModeType.Tutorial) 
		{
			spawnedFreezeDropButton = NGUITools.AddChild(this.freezeDropParent, buyFreezeDrop);
			spawnedFreezeDropButton.transform.position = locFreezeDrop.transform.position;
		}
		
        // Slots 1 and 2 go under powerupParent and slots 3 and 4 under powerupParentLeftSide; each
        // button is moved to its slot anchor's world position and then given scaleOfButtons as
        // local scale, replacing the scale it had after parenting.
        if(this.gamePowerup1 != null) 
        {
            this.ingamePowerup1 = NGUITools.AddChild(this.powerupParent, this.gamePowerup1);
            this.ingamePowerup1.transform.position = this.ingameSlot1.transform.position;
            this.ingamePowerup1.transform.localScale = scaleOfButtons;
        }

        if(this.gamePowerup2 != null) 
        {        
            this.ingamePowerup2 = NGUITools.AddChild(this.powerupParent, this.gamePowerup2);
            this.ingamePowerup2.transform.position = this.ingameSlot2.transform.position;
            this.ingamePowerup2.transform.localScale = scaleOfButtons;
        }

        if(this.gamePowerup3 != null) 
        {
            this.ingamePowerup3 = NGUITools.AddChild(this.powerupParentLeftSide, this.gamePowerup3);
            this.ingamePowerup3.transform.position = this.ingameSlot3.transform.position;
            this.ingamePowerup3.transform.localScale = scaleOfButtons;
        }

        if(this.gamePowerup4 != null) 
        {
            this.ingamePowerup4 = NGUITools.AddChild(this.powerupParentLeftSide, this.gamePowerup4);
            this.ingamePowerup4.transform.position = this.ingameSlot4.transform.position;
            this.ingamePowerup4.transform.localScale = scaleOfButtons;
        }
		
		PowerupPerkDistributor[] list = this.powerupPerkList;

        for (int i=0; i < list.Length; i++)
		{
			// Only perks whose stat is above zero spawn; each sits at the manager's position with
			// no rotation and is tracked so ResetGame can destroy it.
			if (Statistics.GetInstance().GetTransactional(list[i].perkStat) > 0)
			{
				GameObject perkObject = Instantiate(list[i].powerupPerk, transform.position, Quaternion.identity) as GameObject;
				spawnedPerks.Add(perkObject);
			}
		}
	}
	
	/// <summary>
	/// The freeze-drop button goes too, through RemoveFreezeDrop.
	/// </summary>
	public void ResetGame(Puzzle puzzle)
	{
        // Instances from the previous NewGame; the fields keep pointing at them after Destroy, and
        // the next NewGame overwrites only the slots it fills.
        Destroy (this.ingamePowerup1);
        Destroy (this.ingamePowerup2);
        Destroy (this.ingamePowerup3);
        Destroy (this.ingamePowerup4);
		RemoveFreezeDrop();
		
		for (int i = 0; i < spawnedPerks.Count; i++)
		{
			Destroy(spawnedPerks[i]);
			spawnedPerks[i] = null;
		}
		spawnedPerks.Clear();        
    }
	
	/// <summary>
	/// Deactivates every spawned button and the freeze-drop button recursively, skipping null or
	/// destroyed ones; ShowPowerups reverses it.
	/// </summary>
	public void HidePowerups()
	{
        if (this.ingamePowerup1)
            Utils.SetActiveRecursively(this.ingamePowerup1, false);
        if (this.ingamePowerup2)
            Utils.SetActiveRecursively(this.ingamePowerup2, false);
        if (this.ingamePowerup3)
            Utils.SetActiveRecursively(this.ingamePowerup3, false);
        if (this.ingamePowerup4)
            Utils.SetActiveRecursively(this.ingamePowerup4, false);
        if (this.spawnedFreezeDropButton)
            Utils.SetActiveRecursively(this.spawnedFreezeDropButton, false);
    }

	public void ShowFreezeDrop(bool show)
	{
        if (this.spawnedFreezeDropButton)
            Utils.SetActiveRecursively(this.spawnedFreezeDropButton, show);
	}
	
    public void ShowPowerups() {
        if (this.ingamePowerup1)
            Utils.SetActiveRecursively(this.ingamePowerup1, true);
        if (this.ingamePowerup2)
            Utils.SetActiveRecursively(this.ingamePowerup2, true);
        if (this.ingamePowerup3)
            Utils.SetActiveRecursively(this.ingamePowerup3, true);
        if (this.ingamePowerup4)
            Utils.SetActiveRecursively(this.ingamePowerup4, true);
        if (this.spawnedFreezeDropButton)
            Utils.SetActiveRecursively(this.spawnedFreezeDropButton, true);
    }

	/// <summary>
	/// Source for unlockMap; read only in Awake.
	/// </summary>
	public PowerupButtonAssignments[] powerupButtons;

	private bool slot2Unlocked;
	private bool slot3Unlocked;
    private int numberOfSlotsUnlockedToUse;
    private GameFlowController.GameModeType gameMode;
    private GameFlowController gameFlow;
}
