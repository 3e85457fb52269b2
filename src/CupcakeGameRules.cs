// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class CupcakeGameRules : DefaultGameRules { public int startingCupcakeWorth; public int GetNumCupcakes() { return 0; } public void IncrementNumberCupcakes() {} }
