using UnityEngine;

/// <summary>
/// Localization keys for a power-up or perk: its name, and what each level brings. Entry 0 is the
/// general description; entry n describes level n.
/// </summary>
public class PowerupLevelDescriptions : MonoBehaviour
{
	public string powerupName;
	public string[] levelUpDescriptions;
}
