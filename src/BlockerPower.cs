/*
 * Special power whose Activate does nothing. Explode records the pop, and in Fungus mode it raises
 * the mushroom count and scores it. It may spawn an effect, then destroys this object.
 */
using UnityEngine;

public class BlockerPower : SpecialPower
{
	public GameObject suckedOutFX;
	
    public override void Activate( Puzzle puzzle, int row, int column )
    {
    }

    public override void Explode( Puzzle puzzle, int row, int column )
    {
		Statistics.GetInstance().RecordAdditive(StatNames.MushroomBlobsPopped, 1);

        if(GameFlowController.GetInstance().GetGameMode == GameFlowController.GameModeType.Fungus)
		{
			Statistics.GetInstance().RecordAdditive(StatNames.MushroomsPoppedInMushroomMode, 1);
		}

        if(GameFlowController.GetInstance().GetGameMode == GameFlowController.GameModeType.Fungus)
		{
			FungusGameRules rules = (FungusGameRules)Puzzle.GetPuzzle().Rules;
			rules.IncrementNumberMushrooms();
			// The count goes up before the score is added, so with a worth of 10 the third
			// mushroom scores 10 × 3 = 30.
			puzzle.Score.AddScore(rules.startingMushroomWorth * rules.GetNumMushrooms(), gameObject.transform, ScoreController.ScoreType.Score, 0, false);
		}

        if(suckedOutFX != null && puzzle)
        {
        	Quaternion turning = puzzle.Lanes[column].transform.rotation;

	        float angle;
	        Vector3 axis;
				
	        turning.ToAngleAxis( out angle, out axis );

	        // The effect gets the lane's rotation plus half a turn about that rotation's own axis.
	        angle += 180;

	        turning = Quaternion.AngleAxis(angle, axis);

            Instantiate(suckedOutFX, this.transform.position, turning);
        }

        Destroy(gameObject);
    }
    
}
