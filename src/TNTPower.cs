/*
 * TNT special piece. On Start, it widens its blast radius according to an upgrade level read from
 * a transactional stat. When it explodes, it plays sound and effects and pops every occupied board
 * cell within a circle of that radius. While doing so, it counts fruits, bombs and loaded bombs so
 * the rules can score the blast. The score is then either given to a floating score display or
 * added directly. Finally, the camera shakes and the piece destroys itself and its attached
 * effect. Activate does nothing.
 */
using UnityEngine;

public class TNTPower : SpecialPower
{
    public int explosionRadius;
    public AudioClip explodeSFX;
    public GameObject[] deathFX;
	public TransactionalNames stat;
	public int explosionIncrease1; 
	public int explosionIncrease2; 
	public int explosionIncrease3; 
	public int explosionIncrease4; 
	public int explosionIncrease5; 
	public CameraShakeParameters cameraShakeParameters;
	
	/// <summary>
	/// Extra radius chosen in Start from the upgrade level.
	/// </summary>
	private int newExplosionRadiusIncrease;
	// Identifies the level of the upgrade
	private long upgradeLevel;

    public GameObject scorePrefab;

	/// <summary>
	/// Upgrade levels 1–5 select the matching increase, and any other level adds 0. For example,
	/// radius 2 at level 3 with explosionIncrease3 = 1 becomes 3. The increase is added to this
	/// instance's radius once, in Start.
	/// </summary>
	void Start()
	{
		upgradeLevel = Statistics.GetInstance().GetTransactional(stat);

		switch (upgradeLevel)
		{
			case 1:
				newExplosionRadiusIncrease = explosionIncrease1;
				break;
			case 2:
				newExplosionRadiusIncrease = explosionIncrease2;
				break;
			case 3:
				newExplosionRadiusIncrease = explosionIncrease3;
				break;
			case 4:
				newExplosionRadiusIncrease = explosionIncrease4;
				break;
			case 5:	
				newExplosionRadiusIncrease = explosionIncrease5;
				break;
			default :
				newExplosionRadiusIncrease = 0;
				break;
		} 
		
		explosionRadius += newExplosionRadiusIncrease;
	}


    public override void Activate(Puzzle puzzle, int row, int column)
    {
    }

    public override void Explode(Puzzle puzzle, int row, int column)
    {
		Statistics.GetInstance().RecordAdditive(StatNames.TNTExploded, 1);
		
        if (explodeSFX)
		{
			AudioDirector.GetDirector().PlayOneShotWithPriority(explodeSFX, 1.0f, true, EXPLOSION_SOUND_PRIORITY);
		}

        if (deathFX != null)
        {
	        for (int i = 0; i < deathFX.Length; i++)
	        {
	            GameObject.Instantiate(deathFX[i], transform.position, puzzle.Lanes[column].transform.rotation);
	        }
        }

		int fruitCount = 0;
		int bombCount = 0;
		int loadedCount = 0;
		
        // Scans a square of offsets and keeps those inside the circle. With radius 2, that is 13
        // cells: 5 in the centre line, 3 on each line at ±1, and 1 on each line at ±2.
        for (int r = -explosionRadius; r <= explosionRadius; r++)
        {
            for (int c = -explosionRadius; c <= explosionRadius; c++)
            {
                float dist = c * c + r * r;
                if (dist <= explosionRadius * explosionRadius)
                {
                    int localRow = -1;
                    int localColumn = -1;
                    // Offsets that ValidateCell rejects are skipped. Because the shape is
                    // symmetric, pairing c with row and r with column covers the same cells.
                    if (puzzle.ValidateCell(row + c, column + r, out localRow, out localColumn))
                    {
                        BoardObject obj = puzzle.GetObject(localRow, localColumn);
                        if (obj != null)
                        {
                            if (obj.isFruit)
								fruitCount++;
							else
							{
								bombCount++;
								if (obj.Loaded)
									loadedCount++;
							}

                            // Cells already registered for activation are left to that activation
                            // rather than also registered to pop.
                            if (!puzzle.IsRegisteredForActivation(localRow, localColumn))
                            {
                                puzzle.RegisterForPop(localRow, localColumn, 0f, 0);
                            }
                        }
                    }
                }
            }
        }
		
        if (scorePrefab != null)
        {
            // Projects the piece's world position to screen space, then into the UI camera's world
            // space with z set to 0, so the floating score appears over the piece.
            Vector3 mainScreen = puzzle.MainCamera.camera.WorldToScreenPoint(gameObject.transform.position);
            Camera scoreCamera = NGUITools.FindCameraForLayer(scorePrefab.layer);

            GameObject newScoreDisplay = NGUITools.AddChild(puzzle.Score.scoreAddedParent, scorePrefab);

            mainScreen.z = 0;
            Vector3 newScorePosition = scoreCamera.ScreenToWorldPoint(mainScreen);
            newScoreDisplay.transform.position = newScorePosition;

            SpawnScoreAfterSeconds newScore = newScoreDisplay.GetComponentInChildren<SpawnScoreAfterSeconds>();
            newScore.SetTextOfThis("");
            // Unloaded bombs are passed as bombCount - loadedCount, so loaded bombs are counted
            // only in their own argument.
            int scoreToAdd = puzzle.Rules.CalculateScore(bombCount - loadedCount, loadedCount, fruitCount, SpecialBombType.TNT);
            newScore.SetScoreToShow(scoreToAdd);
            newScore.SetParent(puzzle.Score.scoreAddedParent);
            newScore.SetColor(puzzle.Score.redColor);
        }
        else
        {
		    int scoreToAdd = puzzle.Rules.CalculateScore(bombCount - loadedCount, loadedCount, fruitCount, SpecialBombType.TNT);
            // Without a score prefab, the score is added immediately, together with the number of
            // objects hit.
            puzzle.AddScore(scoreToAdd, transform, ScoreController.ScoreType.Score, bombCount + fruitCount, false);
        }
		
		puzzle.mainCamera.ShakeCamera(cameraShakeParameters);
		
        // The attached base effect is destroyed along with the piece so it does not outlive it.
        if (AttachToBaseFX != null)
        {
            Destroy(AttachToBaseFX);
        }
        Destroy(gameObject);
    }
}
