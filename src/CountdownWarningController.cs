using UnityEngine;
using System.Collections;

/** The countdown warning controller finds the countdown blob closest to running out,
 * passes it on to the score display and plays a warning sound after each turn. */
public class CountdownWarningController : MonoBehaviour
{
    public int countdownNumberToPlaySFX;
    Puzzle puzzle;
    PuzzleCamera puzzleCamera;
    AudioDirector audioDirector;
    public float visibilityThreshold;
    int mostDangerousOverall;
    public AudioClip warning3;
    public AudioClip warning2;
    public AudioClip warning1;
    public AudioClip warning0;

    Puzzle.TurnCompleteCallback turnCompleteCallback;
    /// <summary>
    /// 32 acts as "no countdown"; no warning sound matches it.
    /// </summary>
    int lowestCountDown = 32;

    void Start()
    {
        puzzle = Puzzle.GetPuzzle();
        if (puzzle)
        {
            puzzleCamera = puzzle.MainCamera;
        }
        audioDirector = AudioDirector.GetDirector();

        turnCompleteCallback = new Puzzle.TurnCompleteCallback(TurnComplete);
        puzzle.RegisterTurnCompleteCallback(turnCompleteCallback);
    }

    void OnDestroy()
    {
        if (puzzle)
        {
            puzzle.UnregisterTurnCompleteCallback(turnCompleteCallback);
        }
    }

    public int GetMostDeadly { get { return mostDangerousOverall; } }

    public void TurnComplete(Puzzle puzzle)
    {
        // Named coroutine start so it can be found by string; each turn queues its own check.
        StartCoroutine("MostDeadlyDude");
    }

    IEnumerator MostDeadlyDude()
    {
        // The short delay lets the board settle so lowestCountDown reflects the finished turn's
        // Update.
        yield return new WaitForSeconds(0.2f);
        // Values 4 to 1 map to warning3 to warning0; anything else stays silent.
        if (lowestCountDown == 4)
        {
            audioDirector.PlayOneShot(warning3,true);
        }
        else if (lowestCountDown == 3)
        {
            audioDirector.PlayOneShot(warning2,true);
        }
        else if (lowestCountDown == 2)
        {
            audioDirector.PlayOneShot(warning1,true);
        }
        else if (lowestCountDown == 1)
        {
            audioDirector.PlayOneShot(warning0,true);
        }
    }
  

    void Update()
    {
        GameObject deadliest = null;
        // 32 is the ceiling; a countdown at or above it is never chosen.
        int leastValue = 32;
        int visibleYum = 0;

        // go through and play the deadly finger warning
        GameObject[] swapGOs = GameObject.FindGameObjectsWithTag("Countdown");

        // find out who is most deadly overall, not just who is visible
        mostDangerousOverall = 32;
        for (int i = 0; i < swapGOs.Length; ++i)
        {
            CountdownPower power = swapGOs[i].GetComponentInChildren<CountdownPower>();
            if (power)
            {
                int countdown = power.CountdownTime;

                if (countdown < mostDangerousOverall)
                {
                    mostDangerousOverall = countdown;
                }
            }
        }


        bool leastVisible = false;

        // find out who is most deadly, but visible
        for (int i = 0; i < swapGOs.Length; ++i)
        {
            Vector3 tileNormal = -swapGOs[i].transform.forward;            // the normal vector of the tile
            Vector3 cameraForward = puzzleCamera.transform.forward; // the forward vector of the puzzle camera
            float dotProduct = Vector3.Dot(tileNormal, cameraForward);  // the dot product

            // if the blob is visible to the camera
            if (dotProduct > visibilityThreshold && !puzzle.Rules.GameOverState)
            {
                CountdownPower power = swapGOs[i].GetComponentInChildren<CountdownPower>();
                if (power)
                {
                    int countdownTimer = power.CountdownTime;
                    if (countdownTimer < leastValue)
                    {
                        leastValue = countdownTimer;
                        // got to be findable to the end user
                        if (leastValue <= mostDangerousOverall)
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
                CountdownPower power = swapGOs[i].GetComponentInChildren<CountdownPower>();
                if (power)
                {
                    int countdownTimer = power.CountdownTime;
                    // Hidden pieces win ties with <=, so among equals the one found later is
                    // reported as not visible.
                    if (countdownTimer <= leastValue)
                    {
                        leastValue = countdownTimer;
                        // got to be findable to the end user
                        if (leastValue <= mostDangerousOverall)
                        {
                            deadliest = swapGOs[i];
                            leastVisible = false;
                        }
                    }
                }
            }
        }

        // With no countdown pieces this passes a null target and 31.
        puzzle.Score.CountdownWarning(leastVisible,deadliest,leastValue-1);
        // Stored after the scan so the delayed warning coroutine reads this frame's minimum.
        lowestCountDown = mostDangerousOverall;
    }
}
