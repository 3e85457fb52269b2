// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ChartboostInterface { public static ChartboostInterface GetInstance() { return null; } public bool InterstitialLoaded() { return false; } public void ShowInterstitial(System.Action<bool> cb) {} }
