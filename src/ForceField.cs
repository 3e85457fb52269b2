using UnityEngine;
using System.Collections;

/// <summary>
/// Barrier that pops every piece in its top rows on each turn or stack change, then fades out after
/// a set number of turns or at game over.
/// </summary>
public class ForceField : MonoBehaviour
{
    public AudioClip barrierUpSFX;
    public AudioClip barrierDownSFX;

    private Puzzle puzzle;

    int offsetFromTopRow;

    int numberLastingTurns;
    int numberTurns = 0;
    bool dying = false;

    public GameObject spawnFX;
    public GameObject deathFX;
    public new Animation animator;

    /// <summary>
    /// Must be called before Start runs, since the first turn already uses these values; left
    /// unset, both are zero.
    /// </summary>
    public void SetUp(int numberTurns, int rowsFromTop)
    {
        this.offsetFromTopRow = rowsFromTop;
        this.numberLastingTurns = numberTurns;
    }

    // Use this for initialization
	private void Start()
    {
        this.puzzle = Puzzle.GetPuzzle();
        // Turn is registered for both turn-complete and stack-change events, so each of them
        // advances the turn count.
        puzzle.RegisterTurnCompleteCallback(this.Turn);
        puzzle.RegisterStackChangeCallback(this.Turn);
        puzzle.RegisterGameOverCallback(this.GameOver);
        
        this.animator.Play("create");

        GameObject.Instantiate(this.spawnFX, this.transform.position, Quaternion.identity);

        if (this.barrierUpSFX)
        {
            AudioDirector.GetDirector().PlayOneShot(this.barrierUpSFX, true);
        }
	}

    /* Pop every piece in the top rows covered by the barrier.
     */
    private void ScanTopRow()
    {
        for (int columnIndex = 0; columnIndex < puzzle.columnCount; columnIndex++)
        {
            // Covers offsetFromTopRow + 1 rows: with rowCount 12 and an offset of 1, rows 10 and
            // 11 are scanned.
            for (int rowIndex = puzzle.rowCount - 1 - this.offsetFromTopRow;
				 rowIndex < puzzle.rowCount; rowIndex++)
			{
				BoardObject boardObj = puzzle.GetObject(rowIndex, columnIndex);
				if (boardObj != null)
				{
					puzzle.RegisterForPop(rowIndex, columnIndex, 0.0f, 0);
				}
			}
        }
    }

    /* Trigger the animation that makes the force field disappear, 
     * then wait for the animation to complete, before removing
     * the gameobject from the scene.
     */
    private void Die()
    {
        // Trigger the clean-up coroutine, once.
        if (!this.dying)
        {
            this.dying = true;
            StartCoroutine("RemoveNow");
        }
    }

    /// <summary>
    /// Listeners are removed here rather than in Die, so one more event in the frame before this
    /// runs can still call Turn.
    /// </summary>
    private IEnumerator RemoveNow()
    {
        // Hack to allow the animation to actually play from the start...
        yield return null;

        // the effect begins to fade.
        this.animator.Play("destroy");

        if (this.barrierDownSFX)
        {
            AudioDirector.GetDirector().PlayOneShot(this.barrierDownSFX, true);
        }

        // Now remove our listeners.
        puzzle.UnregisterTurnCompleteCallback(this.Turn);
        puzzle.UnregisterGameOverCallback(this.GameOver);
        puzzle.UnregisterStackChangeCallback(this.Turn);

        GameObject.Instantiate(this.deathFX, this.transform.position, Quaternion.identity);

        // Skip the end-of-frame, wait for the animation.
        yield return new WaitForSeconds(this.animator.clip.length);

        // Kill off the game object.
        GameObject.Destroy(this.gameObject);
    }

    /* Every turn, "pop" the highest level of gems.
     */
    private void Turn(Puzzle puzzle)
    {
        this.numberTurns++;
        // With a lasting count of 5, turn 4 plays the rumble and turn 5 starts removal; the top
        // rows are still popped on that final turn.
        if (this.numberTurns == this.numberLastingTurns - 1)
        {
             this.animator.Play("rumble");
        }
        else if (this.numberTurns >= this.numberLastingTurns)
        {
            // Every later turn also lands here until the listeners are gone; Die starts RemoveNow
            // only once.
            this.Die();
        }

        this.ScanTopRow();
    }


    /* On game over, remove the barrier.
     */
    private void GameOver(Puzzle puzzle)
    {
        this.Die();
    }
}
