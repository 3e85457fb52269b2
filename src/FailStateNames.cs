/// <summary>
/// Why a game ended, as GameRules.FailStateCause reports it.
/// </summary>
public enum FailStateNames
{
	NotDetermined,
	BlobsOverflow,
	FruitOverflow,
	TimeUp,
	CountdownExpired,
	MaxLevelReached,
	TutorialWon
}
