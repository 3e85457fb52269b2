// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class TokenManager : MonoBehaviour { public void GoToMenuWithToken(GameObject menu, bool spend, bool x) {} }
