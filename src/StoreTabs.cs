// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public enum StoreTabs { coinStore, inventory, upgrades, perks, malwear, specialOffers }
