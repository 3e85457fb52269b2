// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;
public class FacebookInterface : MonoBehaviour { public static FacebookInterface GetInstance() { return null; } public void Login() {} public bool LoggedIn() { return false; } public string Name, ID; public void LoadFriendList() {} public bool FriendsLoaded; public Dictionary<string, string> FriendList; public void InviteFriend(string id) {} public void PostScore(long s, GameFlowController.GameModeType m) {} }
