// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class NormalGameRules : DefaultGameRules { public void PickNewSequence() {} public void ShowSequence() {} }
