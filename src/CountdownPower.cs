// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class CountdownPower : SpecialPower { public int CountdownTime; public void Countdown(Puzzle p) {} public bool Detonate(Puzzle p) { return false; } }
