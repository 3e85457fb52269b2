using UnityEngine;

public class DisplayRankStat : DisplayStat 
{
	private RankManager rankManager;
	private long currentXp;
	private long targetXp;
	
	public override void Start()
	{
	    base.Start();
		rankManager = RankManager.GetInstance();
	}
	
	/// <summary>
	/// Shows the rank in the title and the XP progress as current/target.
	/// </summary>
	public override void ShowStat ()
	{   
		//try to grab a copy of the RankManager if it didn't already get one (i.e. no singleton present on stat panel)
		if (rankManager == null)
		{
			rankManager = RankManager.GetInstance();
		}
		
		int rank = (int) rankManager.Rank;
		
		string titleFormat = Localization.instance.Get("StatsRankFormat");
		titleLabel.text = string.Format(titleFormat, rank);
		
		currentXp = rankManager.CurrentRankXp;
		targetXp = rankManager.GetXpTarget(rank);
		amountLabel.text = Utils.FormatNumber(currentXp) + "/" + Utils.FormatNumber(targetXp);
	}
}
