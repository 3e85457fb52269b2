// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class DefaultGameRules : GameRules {
  public int levelUpTurns; protected int currentLevelUpTurns; protected int turnsSinceLastLevelUp; public LineSpawner Spawner;
  public virtual void BeatGame(){} public virtual bool ResetBoard(){return false;} protected virtual void CalculateLevelBar(){} protected virtual UrgencyLevel CalculateUrgency(){return default;} }
