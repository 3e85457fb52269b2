// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public enum UrgencyLevel { None, Low, Medium, High, VeryHigh }
