/*
 * Turns a clock piece into extra time on the game clock when it is cleared, and it never activates
 * on its own. Popped adds the time and asks the puzzle to remove the piece. Explode adds the time
 * only if Popped has not already done so, then reports the whole seconds to the score display and
 * destroys the piece.
 */
using UnityEngine;

public class ClockPower : SpecialPower
{
    public float timeValue;
    
    public GameObject deathFX;
    
    bool wasPopped;
    
    public override void Activate(Puzzle puzzle, int row, int column)
    {
        // noop, this power should not activate
    }

    public override void Popped(Puzzle puzzle, int row, int column)
    {
        puzzle.Rules.AddTime(timeValue);
        wasPopped = true;
        puzzle.RegisterForRemoval(row, column);        
    }
    
    public override void Explode(Puzzle puzzle, int row, int column)
    {
        if (!wasPopped)
        {
            puzzle.Rules.AddTime(timeValue);
            wasPopped = true;
        }

        // The score display receives whole seconds rounded down. For example, a timeValue of 2.7
        // shows 2, while the rules still received 2.7.
        int scoreTimeValue = Mathf.FloorToInt(timeValue);
        puzzle.Score.AddTime(scoreTimeValue, gameObject.transform);

        if (deathFX != null)
            Instantiate(deathFX, transform.position, puzzle.Lanes[column].transform.rotation);

        if (AttachToBaseFX != null)
            Destroy(AttachToBaseFX);

        Destroy(gameObject);
    }
}
