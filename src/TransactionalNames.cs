/// <summary>
/// Keys of the purchase-tracked statistics (coins, tokens, inventory, upgrades, unlocks). Members
/// run 0, 1, 2... for Statistics.TransactionalNamesToString; new ones go at the end.
/// </summary>
public enum TransactionalNames
{
	BombUpgrade,
	ClockMagnetUpgrade,
	CoinCount,
	CoinDoublerUnlocked,
	CountdownDestroyUpgrade,
	ElitePackUnlocked,
	FacebookCoinsUsed,
	FreezeDropCount,
	FruitSmasherUpgrade,
	GooglePlusCoinsUsed,
	MalwearHeadphones,
	NukeUpgrade,
	TNTUpgrade,
	TokenCount,
	TwitterCoinsUsed,
	BombCount,
	ClockMagnetCount,
	CountdownDestroyCount,
	FruitSmasherCount,
	NukeCount,
	ForcefieldCount,
	ForcefieldUpgrade,
	BombBoughtEarly,
	ClockMagnetBoughtEarly,
	CountdownDestroyBoughtEarly,
	FruitSmasherBoughtEarly,
	NukeBoughtEarly,
	ForcefieldBoughtEarly,
	ChainBoosterPerk,
	PromoteSkullsPerk,
	QuickerClocksPerk,
	FruitSpawnPerk,
}
