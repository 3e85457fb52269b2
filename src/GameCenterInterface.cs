// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;
public class GameCenterInterface { public static GameCenterInterface GetInstance() { return null; } public bool LoggedIn; public string Name, ID; public bool FriendsLoaded; public Dictionary<string, string> FriendList; public string FriendListJson; }
