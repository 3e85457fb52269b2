using UnityEngine;

/**
 * for exploding the cupcake
 */
public class CupcakePower : SpecialPower
{
    public GameObject[] deathFX;     // death FX for the cupcake 
    public GameObject scorePrefab;

    /**
     * We dont want cupcakes poppable by swaps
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

            //create the prefab game object and position is over the screen point
            GameObject go = NGUITools.AddChild(puzzle.Score.scoreAddedParent,scorePrefab);  
            // Depth is zeroed before converting into the UI camera's space so the popup sits on
            // the UI plane.
            screenPos.z = 0;
            Vector3 worldPos = targetCamera.ScreenToWorldPoint(screenPos);
            go.transform.position = worldPos;

            // The prefab must contain SpawnScoreAfterSeconds, otherwise the calls below throw.
            SpawnScoreAfterSeconds fxPrefab = go.GetComponentInChildren<SpawnScoreAfterSeconds>();

            fxPrefab.SetTextOfThis("");
            fxPrefab.SetScoreToShow(rules.startingCupcakeWorth * rules.GetNumCupcakes());
            fxPrefab.SetParent(puzzle.Score.scoreAddedParent);
            fxPrefab.SetColor(puzzle.Score.pinkColor);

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
        // this guy just registers it self to get destroyed
        puzzle.RegisterForRemoval(row, column);
    }
}
