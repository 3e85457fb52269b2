/// <summary>
/// The store screens a GoToStore button opens.
/// </summary>
public enum StoreTabs
{
	coinStore,
	inventory,
	upgrades,
	perks,
	malwear,
	specialOffers,
}
