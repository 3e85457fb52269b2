/*
 * Shows a stat stored in seconds as h:mm:ss, or "0" when it is zero.
 */
using UnityEngine;

public class DisplayTimeStat : DisplayStat 
{
	public override void Start()
	{
		base.Start();
	}
	
	public override void ShowStat ()
	{
		titleLabel.text = Localization.instance.Get(Statistics.StatNamesToString(stat));
		long totalSeconds = Statistics.GetInstance().GetLong(stat);
		if (totalSeconds == 0)
		{
			amountLabel.text = "0";
		}
		else
		{
			long hour = 0;
			long minute = 0;
			long second = 0;
			minute = totalSeconds/60;
			// For example, 3725 seconds gives 62 minutes, so hour 1 and minute 2, shown as
			// "1:02:05"; 125 seconds gives "0:02:05".
			if (minute > 59)
			{
				hour = minute/60;
				minute = minute%60;
			}
			second  = totalSeconds % 60;
			amountLabel.text = hour.ToString() + ":" + minute.ToString("00") + ":" + second.ToString("00");
		}
	}
}
