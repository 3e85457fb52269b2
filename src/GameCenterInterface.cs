using System.Collections.Generic;

/// <summary>
/// Game Center is not on this platform: the player is never logged in and has no friends there.
/// </summary>
public class GameCenterInterface
{
	private static GameCenterInterface instance = new GameCenterInterface();

	private Dictionary<string, string> friendList = new Dictionary<string, string>();

	public static GameCenterInterface GetInstance()
	{
		return instance;
	}

	public bool LoggedIn
	{
		get { return false; }
	}

	public string Name
	{
		get { return null; }
	}

	public string ID
	{
		get { return null; }
	}

	public bool FriendsLoaded
	{
		get { return true; }
	}

	/// <summary>
	/// Friends' names by Game Center ID.
	/// </summary>
	public Dictionary<string, string> FriendList
	{
		get { return friendList; }
	}

	/// <summary>
	/// The friends' IDs as a JSON array, for the backend.
	/// </summary>
	public string FriendListJson
	{
		get { return "[]"; }
	}
}
