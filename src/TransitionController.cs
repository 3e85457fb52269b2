// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class TransitionController : MonoBehaviour { public bool TransitionInProgress { get { return false; } } public void FadeGameToBlack() {} public void FadeBlackToGame() {} public void IrisGameToBlack() {} public void IrisBlackToGame() {} }
