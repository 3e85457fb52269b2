using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Usage:
 * attach to an object in scene
 * set rate as appropriate
 * will dispatch events.
 * Note to consumers: wait for a tokencount event before displaying token count; tokens don't exist at initial boot (right now).
 */
public class TokenCharger : MonoBehaviour
{
    public int maxRechargeTokenCount;
    public int tokensPerDay;

    private bool timerRunning = false;
    private bool checkStartTime = false; // set from stats callback

    // Use this for initialization
    void Start ()
    {

        Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
        Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);

        // first check if we have fewer than max tokens that aren't generated yet.
        // if we do, start the timer.
        long tokenCount = Statistics.GetInstance().GetTransactional(TransactionalNames.TokenCount);
        if (tokenCount < maxRechargeTokenCount)
        {
            StartCoroutine(TokenTimer());
        }
    }

    void NotifyStatsChanged()
    {
        long tokenCount = Statistics.GetInstance().GetTransactional(TransactionalNames.TokenCount);
        // timerRunning keeps a second coroutine from starting while one is still looping.
        if (tokenCount < maxRechargeTokenCount && !timerRunning)
        {
            StartCoroutine(TokenTimer());
        }
        // Set on every callback, even when no timer is running, so a running loop rereads the
        // start time.
        checkStartTime = true;
    }

    IEnumerator TokenTimer()
    {
        timerRunning = true;
        long startTime = Statistics.GetInstance().GetLong(StatNames.TokenRechargeStartTime);

        // If this is the user's first time through the game,
        // or this is the first time the token timer has been run,
        // set rechargeStartTime to the current time.
        if (startTime == 0)
        {
            startTime = Utils.TimeSinceEpoch();
            Statistics.GetInstance().Record(StatNames.TokenRechargeStartTime, startTime);
        }

        // Whole days' worth spread over seconds; 24 tokens per day gives 24 / 86400 tokens per
        // second, so secondsPerToken is 3600. A tokensPerDay of zero makes the rate zero and the
        // division by it yields infinity before the int cast.
        double tokensPerSecondD = ((double)tokensPerDay) / (24 * 60 * 60);
        int secondsPerToken = (int)(1 / tokensPerSecondD);

        // Check how many tokens would have been accumulated since we last checked.
        long currentTime = Utils.TimeSinceEpoch();
        long deltaSinceRechargeStarted = currentTime - startTime;
        // Truncates toward zero, so a partial token is not paid; 5400 seconds at one token per
        // 3600 seconds pays 1.
        long tokensEarnedSoFar = (long)(deltaSinceRechargeStarted * tokensPerSecondD);
        Logger.Log("Checking tokens. "+deltaSinceRechargeStarted+" seconds have elapsed, rate is "+tokensPerSecondD+" tokens / second, total earned: "+tokensEarnedSoFar);

        if (tokensEarnedSoFar > 0)
        {
            // Payout is capped so the count never passes maxRechargeTokenCount; a count already at
            // or above the cap gives zero or less and nothing is paid.
            int maxPayout = (int)(maxRechargeTokenCount - Statistics.GetInstance().GetTransactional(TransactionalNames.TokenCount));
            if (maxPayout > 0)
            {
                int tokensToPayOut = (int)Mathf.Clamp(tokensEarnedSoFar, 0, maxPayout);
                Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.TokenCount, tokensToPayOut);

                // Reset the recharge start time to now; anything that contributed to a recharge has been paid out.
                startTime = Utils.TimeSinceEpoch();
                Statistics.GetInstance().Record(StatNames.TokenRechargeStartTime, startTime);
                Logger.Log("Paid out " + tokensToPayOut + " tokens because " + deltaSinceRechargeStarted + " seconds (" + (deltaSinceRechargeStarted / 60f / 60f) + " hours) elapsed.");
            }
        }

        // The first check is now complete. All old "charge" to the user has been paid out.
        // Now add a token every *secondsPerToken* seconds.
        while (Statistics.GetInstance().GetTransactional(TransactionalNames.TokenCount) < maxRechargeTokenCount)
        {
            // this should be "next token time", the time we need to get to next.
            long nextTokenTime = startTime + secondsPerToken;
            currentTime = Utils.TimeSinceEpoch();
            float frameSeconds = Time.realtimeSinceStartup;
            // currentTime only advances in whole seconds counted from frame time, not from the
            // wall clock, so time spent with the app suspended is not counted until the next start
            // or stats callback.
            while (currentTime < nextTokenTime)
            {
                // Run a loop every frame that checks whether a whole number of seconds has elapsed,
                // rather than using WaitForSecondsRealtime with the full amount of time (like 59 minutes), as this will not be accurate.
                // WaitForSecondsRealtime waits for the actual amount of time provided (unaffected by time scale), but 
                // may deviate from the calculated time amount (e.g. 22 has elapsed instead of 3600 seconds)
                float frameTimeNow = Time.realtimeSinceStartup;
                if (frameTimeNow - frameSeconds > 1)
                {
                    //increment our time by a second
                    float timeSinceLastIncrement = Mathf.Floor(frameTimeNow - frameSeconds);
                    // The sub-second remainder is carried into frameSeconds so fractions are not
                    // lost between increments.
                    float overlap = frameTimeNow - frameSeconds - timeSinceLastIncrement;
                    currentTime += (int)timeSinceLastIncrement;
                    frameSeconds = Time.realtimeSinceStartup - overlap;
                }
                // Another writer of the recharge start time raises this flag through the stats
                // callback; the deadline is recomputed from the stored value rather than the local
                // one.
                if(checkStartTime) {
                    startTime = Statistics.GetInstance().GetLong(StatNames.TokenRechargeStartTime);
                    nextTokenTime = startTime + secondsPerToken;
                    checkStartTime = false;
                }
                yield return null;
            }
            // Re-checked because the count can reach the cap from elsewhere while waiting.
            if (Statistics.GetInstance().GetTransactional(TransactionalNames.TokenCount) < maxRechargeTokenCount)
            {
                Statistics.GetInstance().AddAnonymousPurchaseTransaction(TransactionalNames.TokenCount, 1);
                startTime = Utils.TimeSinceEpoch();
                Statistics.GetInstance().Record(StatNames.TokenRechargeStartTime, startTime);
                Logger.Log("Paid out a token.");
            }
        }
        // Zero marks no recharge in progress, so the next run starts a fresh clock instead of
        // paying for time spent at the cap.
        Statistics.GetInstance().Record(StatNames.TokenRechargeStartTime, 0);
        timerRunning = false;
    }
}
