using UnityEngine;

/** The star countdown controller finds the bonus countdown blob with the highest count
 * and passes it on to the score display. */
public class CountdownStarController : MonoBehaviour
{
    Puzzle puzzle;
    PuzzleCamera puzzleCamera;
    public float visibilityThreshold;
    int mostBestestOverall;

    void Start()
    {
        puzzle = Puzzle.GetPuzzle();
        if (puzzle)
        {
            puzzleCamera = puzzle.MainCamera;
        }
    }

    public int GetMostDeadly { get { return mostBestestOverall; } }

    void Update()
    {
        GameObject deadliest = null;
        // Starts at 1 so only countdowns above 1 can be chosen; with none, the notice receives 0
        // and a null target.
        int leastValue = 1;
        int visibleYum = 0;

        GameObject[] swapGOs = GameObject.FindGameObjectsWithTag("BonusCountdown");

        // find out who is best overall, not just who is visible
        mostBestestOverall = 1;
        for (int i = 0; i < swapGOs.Length; ++i)
        {
            BonusCountdownPower power = swapGOs[i].GetComponentInChildren<BonusCountdownPower>();
            if (power)
            {
                int countdown = power.CountdownTime;

                if (countdown > mostBestestOverall)
                {
                    mostBestestOverall = countdown;
                }
            }
        }



        bool leastVisible = false;

        // find out who is best, but visible
        for (int i = 0; i < swapGOs.Length; ++i)
        {
            // A tile counts as visible when its outward normal faces along the camera forward by
            // more than visibilityThreshold.
            Vector3 tileNormal = -swapGOs[i].transform.forward;            // the normal vector of the tile
            Vector3 cameraForward = puzzleCamera.transform.forward; // the forward vector of the puzzle camera
            float dotProduct = Vector3.Dot(tileNormal, cameraForward);  // the dot product

            // if the blob is visible to the camera
            if (dotProduct > visibilityThreshold && !puzzle.Rules.GameOverState)
            {
                BonusCountdownPower power = swapGOs[i].GetComponentInChildren<BonusCountdownPower>();
                if (power)
                {
                    int countdownTimer = power.CountdownTime;
                    if (countdownTimer > leastValue)
                    {
                        leastValue = countdownTimer;
                        // got to be findable to the end user
                        if (leastValue >= mostBestestOverall)
                        {
                            deadliest = swapGOs[i];
                            leastVisible = true;
                        }
                    }
                }
                visibleYum++;
            }
            // the tile is not visible
            else if( !puzzle.Rules.GameOverState)
            {
                BonusCountdownPower power = swapGOs[i].GetComponentInChildren<BonusCountdownPower>();
                if (power)
                {
                    int countdownTimer = power.CountdownTime;
                    // Hidden pieces win ties with >=, so an equal hidden piece can replace a
                    // visible one and clear leastVisible.
                    if (countdownTimer >= leastValue)
                    {
                        leastValue = countdownTimer;
                        // got to be findable to the end user
                        if (leastValue <= mostBestestOverall)
                        {
                            deadliest = swapGOs[i];
                            leastVisible = false;
                        }
                    }
                }
            }
        }

        // Passes the value less one, matching how the score display counts.
        puzzle.Score.StarCountdownNotice(leastVisible, deadliest, leastValue-1);
    }
}
