/*
 * Shows end-of-game coin and rank totals, either as a still display or as an animated tally. SetUp
 * stores the coins and experience earned and the starting rank, and AddXpReward and AddCoinReward
 * can add to them before the object is enabled. OnEnable then either shows the stored totals or,
 * when SetUp armed a tally, blocks input with maskCollider, silences notifications and starts
 * AddRank. AddRank fills the rank slider through any rank-ups and then runs AddCoins, which counts
 * the coin total up and ends in CloseUp to restore notifications and the collider and disarm the
 * tally.
 */
using UnityEngine;
using System.Collections;

public class TallyEndTotals : MonoBehaviour 
{
    public UILabel addedCoins;
    public UILabel totalCoins;
    public UILabel rankText;
    public BoxCollider maskCollider;
    
    public TweenColor scoreTextColor;
    
    public UISlider rankSlider;
    public UILabel rankUp;
    public GameObject rankUpRoot;
    
    public float rankSliderFillSpeedMultiplier;

    private long coinsToAdd;
    private long coinsPreviously;

    private long previousRank = 0;
    private long previousXp = 0;
    private long addedXp = 0;

    public AudioClip totalCoinsSFX;
    public AudioClip addedRankSFX;
    public AudioClip rankUpSFX;
    private float timer;
    private float rankTimer;
    private bool showTally = false;

    private IEnumerator AddCoins()
    {
        if(coinsToAdd > 0)
        {
            // Step size is a fraction of the award, rounded up: 250 coins with an increment factor
            // of 0.1 count up in steps of 25, one step per 0.01 s.
            long increment = Mathf.CeilToInt(coinsToAdd * Puzzle.GetPuzzle().scoreController.scoreCountUpIncrement);
            AudioDirector.GetDirector().PlayOneShot(totalCoinsSFX, true);
            float timer = Time.time + 0.25f;
            long total = coinsPreviously + coinsToAdd;
            for (long i=0; i < coinsToAdd; i += increment)
            {
                totalCoins.text = Utils.FormatNumber(coinsPreviously + i);
                yield return new WaitForSeconds(0.01f);
                // The count-up sound is replayed at most every 0.25 s.
                if (timer < Time.time)
                {
                    AudioDirector.GetDirector().PlayOneShot(totalCoinsSFX, false);
                    timer = Time.time + 0.25f;
                }
            }
            totalCoins.text = Utils.FormatNumber(total);
        }
            
            // Reached even when no coins were added, so the tally still ends.
            CloseUp();

    }
    
    private IEnumerator AddRank()
    {
        yield return new WaitForSeconds(1f);
        RankManager rm = RankManager.GetInstance();
        // Starts from the stored starting rank and experience, not from the current statistics.
        rankSlider.sliderValue = (float) previousXp / (float) RankManager.GetInstance().GetXpTarget(previousRank);
        long rankLevel = previousRank;
        string format = Localization.instance.Get("RankFormat");
        rankText.text = string.Format(format, Utils.FormatNumber(rankLevel));

        // figure out how much the rank should increase
        long currentRank = previousRank;
        long currentXp = previousXp;
        long newRank = currentRank;
        long newXp = currentXp;
        // FigureOutNewRank takes the starting rank and experience plus addedXp and reports the
        // rank and leftover experience to end on. Each rank in between is animated below.
        rm.FigureOutNewRank(currentRank, currentXp, addedXp, out newRank, out newXp, true);

        // start increasing the rank, with a special effect if they earned more than 1
        for (long i = currentRank; i < newRank; ++i)
        {
            Utils.SetActiveRecursively(rankUpRoot, true);
            rankUp.text = Localization.instance.Get("RankUp");
            TweenScale rankScale = rankUpRoot.GetComponentInChildren<TweenScale>();
            rankScale.Play(true);
            TweenColor rankColor = rankUpRoot.GetComponentInChildren<TweenColor>();
            rankColor.Play(true);
            rankScale.delay = 1;
            rankColor.delay = 1;

            // make sure that the slider is full
            yield return StartCoroutine(AdjustRankSlider(1));
            rankLevel++;
            rankText.text = string.Format(format, Utils.FormatNumber(rankLevel));

            // Each rank gained logs one RankUp event and the new rank.
            Analytics.LogEventWithValue(Analytics.Event.RankUp, 1);
            Analytics.LogEventWithValue(Analytics.Event.GameRank, rankLevel);
            // sound
            if (rankUpSFX)
            {
                AudioDirector.GetDirector().PlayOneShot(rankUpSFX, true);
            }
            // slide back down to the bottom
            yield return StartCoroutine(AdjustRankSlider(0));
        }

        // now adjust the slider on the current rank
        yield return StartCoroutine(AdjustRankSlider((float) newXp / (float) RankManager.GetInstance().GetXpTarget(newRank)));

        // update the coins
        StartCoroutine(AddCoins());


    }
    
    private void ShowRank(long rankLevel)
    {
        string format = Localization.instance.Get("RankFormat");
        rankText.text = string.Format(format, Utils.FormatNumber(rankLevel));
        // Uses the live rank progress, but SetUp overwrites the slider right after with the
        // starting experience ratio.
        rankSlider.sliderValue = RankManager.GetInstance().CurrentRankPercentComplete;
    }
    
    void OnEnable()
    {
        rankUp.text = string.Empty;
        Utils.SetActiveRecursively(rankUpRoot, false);
        maskCollider.enabled = false;

        // Without a prior SetUp, the current coin count and rank are shown with no animation.
        if (!showTally)
        {
            totalCoins.text = Utils.FormatNumber(Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount));
            ShowRank(Statistics.GetInstance().GetLong(StatNames.GameRank));
        }
        else
        {
            maskCollider.enabled = true;
            // Notifications stay off until CloseUp sets them to Everything, which does not bring
            // back any earlier level.
            GameFlowController.GetInstance().NotificationsAllowed = GameFlowController.NotificationLevel.None;
            
            StartCoroutine(AddRank());
        }
    }

    private void CloseUp()
    {
        GameFlowController.GetInstance().NotificationsAllowed = GameFlowController.NotificationLevel.Everything;
        maskCollider.enabled = false;
        showTally = false;
    }
    
    public void SetUp(int coinsAdded, long initialRank, long initialXp, long newXp)
    {
        coinsToAdd = coinsAdded;
        long coins = Statistics.GetInstance().GetTransactional(TransactionalNames.CoinCount);
        // The starting total is CoinCount minus the award: 1,000 coins after a 150 award start the
        // count-up at 850.
        coinsPreviously = coins - coinsToAdd;
        addedCoins.text = "+" + Utils.FormatNumber(coinsAdded);
        totalCoins.text = Utils.FormatNumber(coinsPreviously);
        showTally = true;
        addedXp = newXp;
        previousRank = initialRank;
        previousXp = initialXp;
        ShowRank(initialRank);
        rankSlider.sliderValue = (float) initialXp / (float) RankManager.GetInstance().GetXpTarget(initialRank) ;
    }

    public void AddXpReward(long newXp)
    {
        addedXp += newXp;
    }

    public void AddCoinReward(long newCoins)
    {
        coinsToAdd += newCoins;
        // The labels update at once, so a late reward shows before the tally starts.
        totalCoins.text = Utils.FormatNumber(coinsPreviously + coinsToAdd);
        addedCoins.text = "+" + Utils.FormatNumber(coinsToAdd);
    }

    public IEnumerator AdjustRankSlider(float percentage)
    {
        // Lower targets, and targets less than 0.01 above the current value, snap at once: from
        // 0.3 the slider animates to 0.8 but snaps to 0.305.
        if (percentage < rankSlider.sliderValue || rankSlider.sliderValue + 0.01f > percentage)
        {
            rankSlider.sliderValue = percentage;
        }
        else
        {
            float oldSlider = rankSlider.sliderValue;
            float startTime = Time.realtimeSinceStartup;
            while (rankSlider.sliderValue < percentage)
            {
                // Interpolation uses unscaled real time, so a zero time scale does not stall it;
                // with a speed multiplier of 2 the fill takes 0.5 s.
                rankSlider.sliderValue = Mathf.Lerp(oldSlider, percentage, (Time.realtimeSinceStartup - startTime) * rankSliderFillSpeedMultiplier);

                if (rankTimer < Time.time)
                {
                    AudioDirector.GetDirector().PlayOneShot(addedRankSFX, false);
                    // rankTimer is a field, so the fill sound stays limited to one per 0.2 s
                    // across successive slider runs.
                    rankTimer = Time.time + 0.2f;
                }
                yield return null;
            }
            rankSlider.sliderValue = percentage;
        }
    }

}
