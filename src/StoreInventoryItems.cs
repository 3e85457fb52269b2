/// <summary>
/// Store entries a GoToStore button can scroll to; aFailSafeValue selects none.
/// </summary>
public enum StoreInventoryItems
{
	aFailSafeValue,
	Bomb,
	ClockMagnet,
	CountdownDestroy,
	Forcefield,
	FruitSmasher,
	Nuke,
}
