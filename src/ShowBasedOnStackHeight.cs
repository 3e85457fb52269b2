/*
 * Turns particle emission on while any puzzle lane is filled above heightToShow rows, and off
 * otherwise.
 */
using UnityEngine;
public class ShowBasedOnStackHeight : MonoBehaviour {
  
  public int heightToShow;
  public Puzzle puzzle;
  public ParticleSystem particle;
	
  void Start () {
  }
	
  void Update () {
    int highest = 0;
    for (int i=0; i<puzzle.Lanes.Length; i++) {
      int lanesHighest = puzzle.GetHighestOccupiedRow(i);
      if (lanesHighest > highest) {
        highest = lanesHighest;
      }    
    }
    
    // The comparison is strict: with heightToShow 5, a highest row of 5 keeps emission off and 6
    // turns it on.
    if(highest > heightToShow) {
      particle.enableEmission = true;
    } else {
      particle.enableEmission = false;
    }
  }
}
