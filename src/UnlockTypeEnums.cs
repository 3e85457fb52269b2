/// <summary>
/// Unlock kinds; none is zero, so it is the default value.
/// </summary>
public enum UnlockTypeEnums
{
	none,
	mode,
	powerup,
	level,
	malwear
}
