/// <summary>
/// Quickplay mode: the limited-moves rules, with star countdowns that a perk can lengthen.
/// </summary>
public class QuickPlayGameRules : LimitedMovesGameRules
{
	/// <summary>
	/// Turns added to every star countdown's start.
	/// </summary>
	public int GetExtraBonusTime { get; set; }
}
