// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class FriendsList : MonoBehaviour { public class Friend { public enum AccountType { Facebook, GameCenter, Local } public AccountType account; public string id, name, backendID; public long gameRank, score; public bool isLocalPlayer, showBadge; }
  public StatNames LeaderboardStat; public void ChangeHeight(float h) {} public void Clear() {} public void Refresh(bool force) {} public void ToggleFacebookLogin() {} }
