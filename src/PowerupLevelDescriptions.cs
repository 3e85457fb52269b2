// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class PowerupLevelDescriptions : MonoBehaviour { public string powerupName; public string[] levelUpDescriptions; }
