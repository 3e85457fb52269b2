// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
using System.Collections;
public class BackendInterface : MonoBehaviour { public IEnumerator WaitForFirstStateSync() { yield break; } public void SaveGameState(bool force, bool x) {} public void GetLeaderboard(string mode, string fields, string friends) {} public void ClearGameState() {} public bool WaitingForSaveResult; public string UserID; }
