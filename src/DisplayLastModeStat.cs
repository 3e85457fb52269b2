using UnityEngine;

public class DisplayLastModeStat : DisplayStat 
{
	public override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Shows the last played game mode by name rather than by number.
	/// </summary>
	public override void ShowStat ()
	{
		titleLabel.text = Localization.instance.Get(Statistics.StatNamesToString(stat));
		long newAmount = Statistics.GetInstance().GetLong(stat);
		// The stat is cast from the game-mode enum, so each case compares it with that enum's
		// value.
		switch(newAmount)
		{
			case (int)(GameFlowController.GameModeType.NormalPuzzle):
				amountLabel.text = Localization.instance.Get("NormalModeStat");
				break;
            case (int)(GameFlowController.GameModeType.TimedPuzzle):
                amountLabel.text = Localization.instance.Get("TimedModeStat");
                break;
            case (int)(GameFlowController.GameModeType.SkullPuzzle):
                amountLabel.text = Localization.instance.Get("SkullModeStat");
                break;
			case (int)(GameFlowController.GameModeType.TutorialPuzzle):
				amountLabel.text = Localization.instance.Get("TutorialModeStat");
				break;
			case (int)(GameFlowController.GameModeType.EasyPuzzle):
				amountLabel.text = Localization.instance.Get("EasyModeStat");
				break;
			case (int)(GameFlowController.GameModeType.ZenPuzzle):
				amountLabel.text = Localization.instance.Get("ZenModeStat");
				break;
            case (int)(GameFlowController.GameModeType.QuickplayModePuzzle):
                amountLabel.text = Localization.instance.Get("QuickplayModeStat");
                break;
            case (int)(GameFlowController.GameModeType.FungusModePuzzle):
                amountLabel.text = Localization.instance.Get("FungusModeStat");
                break;
			case (int)(GameFlowController.GameModeType.CupcakeModePuzzle):
				amountLabel.text = Localization.instance.Get("CupcakeModeStat");
				break;
			// None and any unknown value show the tutorial text.
			case (int)(GameFlowController.GameModeType.None):
	        default:
				amountLabel.text = Localization.instance.Get("TutorialModeStat");
				break;
		}
		// A player who has played no normal games and has stat 0 is shown the tutorial label
		// whatever mode 0 means.
		if(newAmount == 0 && Statistics.GetInstance().GetLong(StatNames.NormalGamesPlayed) == 0)
		{
			amountLabel.text = Localization.instance.Get("TutorialModeStat");
		}
	}
}
