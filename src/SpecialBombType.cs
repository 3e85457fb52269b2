/// <summary>
/// Special bomb kinds; None is zero, so it is the default.
/// </summary>
public enum SpecialBombType
{
	None,
	TNT,
	CoconutBomb
}
