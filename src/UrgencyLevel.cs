/// <summary>
/// How close the player is to losing, as the rules judge it each frame: High turns the music
/// urgent, VeryHigh also lights the column warning.
/// </summary>
public enum UrgencyLevel
{
	Normal,
	High,
	VeryHigh
}
