using UnityEngine;

public class CoinPower : SpecialPower
{
    [System.Serializable]
    public enum CoinType
    {
        Coin,
        Diamond,
        GoldBricks
    }

    public int coinValue;            // the value of the coin
    public GameObject[] deathFX;     // death FX for the coin
    public CoinType coinType;        // type of coin for us to keep track of

    // Use this for initialization
    void Start()
    {
        // double a coins value if the coin doubler power is in effect
        if (Statistics.GetInstance().GetTransactional(TransactionalNames.CoinDoublerUnlocked) > 0)
        {
            // The doubling happens once per piece at Start, so a doubler unlocked mid-game only
            // affects coins spawned afterwards.
            coinValue *= 2;
        }
    }

    /**
     * we don't want coins to be poppable by swaps
     */
    public override void Activate(Puzzle puzzle, int row, int column)
    {
        
    }

    /// <summary>
    /// Awards coins, records the stat matching coinType, spawns death effects and destroys the
    /// piece; a coinType outside the three listed records no stat.
    /// </summary>
    public override void Explode(Puzzle puzzle, int row, int column)
    {
        puzzle.Rules.AddCoins(coinValue, this.gameObject.transform);
        

        // record success
        if( coinType == CoinType.Coin)
            Statistics.GetInstance().RecordAdditive(StatNames.NumberCoinBlobsPopped, 1);
        else if( coinType == CoinType.Diamond)
            Statistics.GetInstance().RecordAdditive(StatNames.NumberDiamondsCollected, 1);
        else if (coinType == CoinType.GoldBricks)
            Statistics.GetInstance().RecordAdditive(StatNames.NumberGoldBricksCollected, 1);
        
        // SPAWN THE DEATH FX
        if (deathFX != null)
        {
            for (int i = 0; i < deathFX.Length; ++i)
            {
                // Effects take the lane's rotation so they face the same way as the column the
                // coin sat in.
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
