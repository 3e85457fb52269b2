using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The player's Facebook account through the platform. The platform answers by message to the
/// object named "FacebookInterface", which is made on first use when the scene lacks it.
/// </summary>
public class FacebookInterface : MonoBehaviour
{
	/// <summary>
	/// Shown with a posted score.
	/// </summary>
	public string postLink;
	public string postImageURL;

	private static FacebookInterface instance;

	private Dictionary<string, string> friendList = new Dictionary<string, string>();

	public string Name { get; private set; }
	public string ID { get; private set; }
	public bool FriendsLoaded { get; private set; }

	/// <summary>
	/// Friends' names by Facebook ID.
	/// </summary>
	public Dictionary<string, string> FriendList
	{
		get { return friendList; }
	}

	public static FacebookInterface GetInstance()
	{
		if (instance == null)
		{
			instance = new GameObject("FacebookInterface").AddComponent<FacebookInterface>();
		}
		return instance;
	}

	private void Awake()
	{
		instance = this;
	}

	public void Login()
	{
		ExternalInterface.Instance.FacebookLogin();
	}

	public void Logout()
	{
		ExternalInterface.Instance.FacebookLogout();
	}

	/// <summary>
	/// Logged in once the session is valid and the player's own data has arrived.
	/// </summary>
	public bool LoggedIn()
	{
		return ID != null && ExternalInterface.Instance.FacebookSessionValid();
	}

	/// <summary>
	/// FriendsLoaded stays false until the friend list arrives.
	/// </summary>
	public void LoadFriendList()
	{
		FriendsLoaded = false;
		ExternalInterface.Instance.FacebookRequestFriends();
	}

	public void InviteFriend(string id)
	{
		Localization loc = Localization.instance;
		ExternalInterface.Instance.FacebookInviteFriend(id, loc.Get("FacebookInviteTitle"), loc.Get("FacebookInviteMessage"));
	}

	public void PostScore(long score, GameFlowController.GameModeType mode)
	{
		Localization loc = Localization.instance;
		string scoreString = Utils.FormatNumber(score);
		string description = string.Format(loc.Get("FacebookPostScoreDescription"), scoreString, GameFlowController.GetModeString(mode));
		ExternalInterface.Instance.FacebookPostToWall(scoreString, description, postLink, postImageURL, loc.Get("FacebookPostScoreCaption"));
	}

	//
	// Answers from the platform, "1" for success
	//

	private void OnFacebookLogin(string result)
	{
		if (result == "1")
		{
			ExternalInterface.Instance.FacebookRequestUserData();
			Analytics.LogEvent(Analytics.Event.FacebookLoggedIn);
		}
	}

	private void OnFacebookLogout(string result)
	{
		Name = null;
		ID = null;
		friendList.Clear();
		FriendsLoaded = false;
		Analytics.LogEvent(Analytics.Event.FacebookLoggedOut);
	}

	private void OnFacebookUserData(string json)
	{
		Dictionary<string, object> user = new JsonReader(json).Deserialize<Dictionary<string, object>>();
		Name = (string)user["name"];
		ID = (string)user["id"];
	}

	private void OnFacebookFriends(string json)
	{
		friendList.Clear();
		foreach (object friend in new JsonReader(json).Deserialize<object[]>())
		{
			Dictionary<string, object> f = (Dictionary<string, object>)friend;
			friendList[(string)f["id"]] = (string)f["name"];
		}
		FriendsLoaded = true;
	}
}
