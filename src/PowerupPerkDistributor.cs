/*
 * Two serializable pairs for the inspector: one links a perk stat to a perk object, the other a
 * powerup stat to its button.
 */
using System;
using UnityEngine;

[Serializable]
public class PowerupPerkDistributor
{
    public TransactionalNames perkStat;
    public GameObject powerupPerk;
}

[Serializable]
public class PowerupButtonAssignments
{
    public TransactionalNames powerupStat;
    public GameObject powerupButton;
}
