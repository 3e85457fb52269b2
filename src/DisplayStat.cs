/*
 * Base stat row that fills a localized title and a formatted number; subclasses override ShowStat
 * and call base.Start.
 */
using UnityEngine;

public class DisplayStat : MonoBehaviour 
{
	public StatNames stat;
	public UILabel titleLabel;
	public UILabel amountLabel;
	private bool started;
	public virtual void ShowStat()
	{
		long newAmount = Statistics.GetInstance().GetLong(stat);
		titleLabel.text = Localization.instance.Get(Statistics.StatNamesToString(stat));
		amountLabel.text = Utils.FormatNumber(newAmount);
	}
	
	void OnEnable()
	{
        // Unity calls OnEnable before Start on the first activation, so this refreshes only on
        // later re-enables; Start does the first fill.
        if(started)
        {
    		ShowStat();
        }
	}
	public virtual void Start()
	{
		ShowStat();
		started = true;
	}
	
}
