// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ButtonBehavior : MonoBehaviour { protected Puzzle puzzle; public int turnCooldown; protected int lastTurn; public virtual void Start(){} protected virtual int SetCooldown(){return 0;} public virtual void ButtonAction(){} public virtual void NewGame(Puzzle p){} public virtual void GameOver(Puzzle p){} public virtual void TurnsCompleted(Puzzle p){} }
