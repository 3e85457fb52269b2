using UnityEngine;

/// <summary>
/// Removes its store entry once a stat reaches a level, e.g. a free-coins offer once claimed or a
/// one-off item once bought. A scrolling panel holding it closes the gap.
/// </summary>
public class FilterByUpgrade : MonoBehaviour
{
	public TransactionalNames stat;
	public long removeAtLevel = 1;
	
	private void OnEnable()
	{
		Filter();
	}
	
	public void Filter()
	{
		if (Statistics.GetInstance().GetTransactional(stat) >= removeAtLevel)
		{
			Destroy(gameObject);
			ScrollingPanel panel = NGUITools.FindInParents<ScrollingPanel>(gameObject);
			if (panel)
			{
				panel.ArrangeChildren();
			}
		}
	}
}
