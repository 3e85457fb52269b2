using UnityEngine;

/// <summary>
/// Singleton of the store screen: it filters the store's entries and scrolls to the special
/// offers, where the tokens are sold.
/// </summary>
public class StoreSelectionManager : MonoBehaviour
{
	public ScrollingPanel scrollingPanel;
	public GameObject specialOffers;
	
	private static StoreSelectionManager instance = null;
	
	public static StoreSelectionManager GetInstance()
	{
		return instance;
	}
	
	private void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
		instance = this;
	}
	
	public void GoToSpecialOffers()
	{
		scrollingPanel.SelectChild(specialOffers, true);
	}
	
	/// <summary>
	/// Drops the entries whose stat has reached its filter level.
	/// </summary>
	public void ApplyFilter()
	{
		FilterByUpgrade[] filters = scrollingPanel.gameObject.GetComponentsInChildren<FilterByUpgrade>();
		for (int i = 0; i < filters.Length; i++)
		{
			filters[i].Filter();
		}
	}
}
