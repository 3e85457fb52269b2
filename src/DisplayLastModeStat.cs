/*
 * Shows the stored stat as the localized name of a game mode rather than a number.
 */
using UnityEngine;

public class DisplayLastModeStat : DisplayStat 
{
	public override void Start()
	{
		base.Start();
	}
	
	public override void ShowStat ()
	{
		titleLabel.text = Localization.instance.Get(Statistics.StatNamesToString(stat));
		long newAmount = Statistics.GetInstance().GetLong(stat);
		// The stat holds a GameModeType value as a long; None and any value without a case show
		// the tutorial text.
		switch(newAmount)
		{
			case (int)(GameFlowController.GameModeType.Normal):
				amountLabel.text = Localization.instance.Get("NormalModeStat");
				break;
            case (int)(GameFlowController.GameModeType.Timed):
                amountLabel.text = Localization.instance.Get("TimedModeStat");
                break;
            case (int)(GameFlowController.GameModeType.Survival):
                // Survival mode is labelled with the SkullModeStat key.
                amountLabel.text = Localization.instance.Get("SkullModeStat");
                break;
			case (int)(GameFlowController.GameModeType.Tutorial):
				amountLabel.text = Localization.instance.Get("TutorialModeStat");
				break;
			case (int)(GameFlowController.GameModeType.Easy):
				amountLabel.text = Localization.instance.Get("EasyModeStat");
				break;
			case (int)(GameFlowController.GameModeType.Zen):
				amountLabel.text = Localization.instance.Get("ZenModeStat");
				break;
            case (int)(GameFlowController.GameModeType.Quickplay):
                amountLabel.text = Localization.instance.Get("QuickplayModeStat");
                break;
            case (int)(GameFlowController.GameModeType.Fungus):
                amountLabel.text = Localization.instance.Get("FungusModeStat");
                break;
			case (int)(GameFlowController.GameModeType.Cupcake):
				amountLabel.text = Localization.instance.Get("CupcakeModeStat");
				break;
			case (int)(GameFlowController.GameModeType.None):
	        default:
				amountLabel.text = Localization.instance.Get("TutorialModeStat");
				break;
		}
		// When the stored value is 0 and no normal game has been played, the tutorial text
		// replaces whatever the switch chose.
		if(newAmount == 0 && Statistics.GetInstance().GetLong(StatNames.NormalGamesPlayed) == 0)
		{
			amountLabel.text = Localization.instance.Get("TutorialModeStat");
		}
	}
}
