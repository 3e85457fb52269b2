using UnityEngine;

/**
 * for exploding the cupcake
 */
public class CupcakePower : SpecialPower
{
    public GameObject[] deathFX;     // death FX for the cupcake 
    public GameObject scorePrefab;

    /**
     * We don't want cupcakes poppable by swaps
     */
    public override void Activate(Puzzle puzzle, int row, int column)
    {

    }

    public override void Explode(Puzzle puzzle, int row, int column)
    {
        // The cast assumes the active rules are CupcakeGameRules and throws otherwise.
        CupcakeGameRules rules = (CupcakeGameRules)Puzzle.GetPuzzle().Rules;

        // REGISTER A SUCCESS!
        rules.IncrementNumberCupcakes();

        //spawn the prefab that shows the score for the cupcake
        if (scorePrefab != null)
        {
            //convert the blob position in game world to a 2D screen point
            Vector3 screenPos = puzzle.MainCamera.camera.WorldToScreenPoint (gameObject.transform.position);
            Camera targetCamera = NGUITools.FindCameraForLayer(scorePrefab.layer);

            //create the prefab game object and position it over the screen point
            GameObject go = NGUITools.AddChild(puzzle.Score.scoreAddedParent,scorePrefab);  
            // Depth is zeroed before converting into the UI camera's space so the popup sits on
            // the UI plane.
            screenPos.z = 0;
            Vector3 worldPos = targetCamera.ScreenToWorldPoint(screenPos);
            go.transform.position = worldPos;

            // The prefab must contain SpawnScoreAfterSeconds, otherwise the calls below throw.
            SpawnScoreAfterSeconds scoreDisplay = go.GetComponentInChildren<SpawnScoreAfterSeconds>();

            scoreDisplay.SetTextOfThis("");
            scoreDisplay.SetScoreToShow(rules.startingCupcakeWorth * rules.GetNumCupcakes());
            scoreDisplay.SetParent(puzzle.Score.scoreAddedParent);
            scoreDisplay.SetColor(puzzle.Score.pinkColor);

        }

        // SPAWN THE DEATH FX
        if (deathFX != null)
        {
            for (int i = 0; i < deathFX.Length; ++i)
            {
                Instantiate(deathFX[i], this.transform.position, puzzle.Lanes[column].transform.rotation);
            }
        }

        // make sure we stop our show
        if (this.AttachToBaseFX != null)
        {
            GameObject.Destroy(this.AttachToBaseFX);
        }

        // now kill myself
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Removal is deferred to the puzzle, which later calls Explode for this cell.
    /// </summary>
    public override void Popped(Puzzle puzzle, int row, int column)
    {
        // this guy just registers itself to get destroyed
        puzzle.RegisterForRemoval(row, column);
    }
}
