using UnityEngine;

/// <summary>
/// Holds Mal's lines as localization keys. The game-over getters return a random key, which
/// ScoreController localizes; the menu getters return the localized text, which the word balloon
/// shows as it is.
/// </summary>
public class TextManager : MonoBehaviour
{
	public string[] inGameChatter;
	public string[] gameOverWinText;
	public string[] gameOverBlobText;
	public string[] gameOverTimedText;
	public string[] gameOverSkullText;
	public string[] gameOverFruitText;
	public string[] gameOverGenericText;
	// One key per WordBalloonController.MenuType, in the enum's order.
	public string[] menuSpecificText;
	public string[] genericMenuText;
	public string[] gameplayText;

	private static TextManager instance = null;

	public static TextManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		instance = this;
	}

	private static string RandomKey( string[] keys )
	{
		return keys[ Random.Range( 0, keys.Length ) ];
	}

	public string GetGameOverWinText() { return RandomKey( gameOverWinText ); }
	public string GetGameOverBlobText() { return RandomKey( gameOverBlobText ); }
	public string GetGameOverTimedText() { return RandomKey( gameOverTimedText ); }
	public string GetGameOverSkullText() { return RandomKey( gameOverSkullText ); }
	public string GetGameOverFruitText() { return RandomKey( gameOverFruitText ); }
	public string GetGameOverGenericText() { return RandomKey( gameOverGenericText ); }

	public string GetMenuSpecificText( WordBalloonController.MenuType menuType )
	{
		return Localization.instance.Get( menuSpecificText[ (int)menuType ] );
	}

	public string GetRandomGenericMenuText()
	{
		return Localization.instance.Get( RandomKey( genericMenuText ) );
	}

	public string GetRandomGameplayText()
	{
		return Localization.instance.Get( RandomKey( gameplayText ) );
	}
}
