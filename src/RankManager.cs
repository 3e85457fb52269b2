/*
 * Tracks the player's rank and XP within that rank, both stored in Statistics rather than on this
 * component. AddXp reads the stored pair, passes it through FigureOutNewRank, and writes the
 * result back. FigureOutNewRank raises the rank by at most one per call and can trigger a random
 * reward. The singleton instance is assigned in Awake, so GetInstance returns null before then.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankManager : MonoBehaviour
{
    public int startingXpToRankUp;
    public int scoreToXpConversion;

    public int rankCapForSpecificRewards;

    public RankPayout[] rankPayouts;
    public RankPayout[] randomPayouts;

    public BackendInterface backend;

    private static RankManager instance = null;

    public static RankManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
        instance = this;
    }

    public float CurrentRankPercentComplete
    {
        get
        {
            long xp = CurrentRankXp;
            long target = GetXpTarget(Rank);
            // Returns a fraction rather than a percentage, e.g. 150 XP toward a 300 target gives
            // 0.5.
            return (float)xp / (float)target;
        }
    }

    public long Rank
    {
        get
        {
            return Statistics.GetInstance().GetLong(StatNames.GameRank);
        }
    }

    public long CurrentRankXp
    {
        get
        {
            return Statistics.GetInstance().GetLong(StatNames.CurrentRankXp);
        }
    }

    public void AddXp(long amount, bool giveReward)
    {
        long oldRank = Rank;
        long oldXp = CurrentRankXp;

        long newRank = oldRank;
        long newXp = oldXp;

        // newRank and newXp are only initialised because C# needs them set; the out parameters
        // overwrite them.
        FigureOutNewRank(oldRank, oldXp, amount, out newRank, out newXp, giveReward);

        Statistics.GetInstance().Record(StatNames.CurrentRankXp, newXp);
        Statistics.GetInstance().Record(StatNames.GameRank, newRank);
    }

    public long GetXpTarget(long rank)
    {
        // The target grows linearly, starting times (rank + 1), e.g. with a starting value of 100,
        // rank 2 needs 300 XP.
        return startingXpToRankUp + (rank * startingXpToRankUp);
    }

    public long ScoreToXp(long points)
    {
        // Rounds up, so 250 points at a conversion of 100 gives 3 XP, or 6 with the coin doubler
        // unlocked.
        long xp = Mathf.CeilToInt((float)points / (float)scoreToXpConversion);

        if (Statistics.GetInstance().GetTransactional(TransactionalNames.CoinDoublerUnlocked) > 0)
        {
            xp *= 2;
        }
        return xp;
    }

    public void FigureOutNewRank(long currentRank, long currentXp, long additionalXp, 
                                          out long newRank, out long newXp, bool giveRewards)
    {
        long xp = currentXp + additionalXp;
        long rank = currentRank;
        long target = GetXpTarget(rank);
        // At most one rank is gained per call; after a rank-up xp ends at 0, e.g. 80 + 50 against
        // a target of 100 gives rank + 1 with 0 XP.
        if (xp >= target)
        {
            xp -= target;
            rank++;
            target = GetXpTarget(rank);

            if (giveRewards)
            {
                GiveRewards(rank);
            }
            xp = 0;
        }

        newXp = xp;
        newRank = rank;
    }

    public void GiveRewards(long newRank)
    {
        RandomAwardFromValid();
    }

    private void RandomAwardFromValid()
    {
        // candidates is read once per payout; the first payout whose validity stat is above zero
        // is paid, and if none qualifies nothing is awarded.
        List<int> candidates = Utils.RandomNonRepeatingValues(0, randomPayouts.Length, randomPayouts.Length);
        for (int i = 0; i < randomPayouts.Length; i++)
        {
            int index = candidates[i];
            if (Statistics.GetInstance().GetTransactional(randomPayouts[index].reward.statToCheckAgainstForValidity) > 0)
            {
                UnlockManager.GetInstance().PayOutReward(randomPayouts[index].reward, UnlockManager.PendingUnlockNotification.UnlockNotificationType.RankReward);
                break;
            }
        }
    }

}
