using UnityEngine;

public class ShowCurrentCoinAmount : MonoBehaviour 
{
    public UILabel coinLabel;
    public TransactionalNames transactionalStat;

    private long coinAmount;

    void Start ()
    {
        // The label is filled at once, then kept current by both statistics callbacks until it is
        // destroyed.
        RefreshCoinDisplay();

        Statistics.GetInstance().RegisterChangedCallback(RefreshCoinDisplay);
        Statistics.GetInstance().RegisterUpdateCallback(RefreshCoinDisplay);
    }

    void OnDestroy()
    {
        Statistics.GetInstance().UnregisterChangedCallback(RefreshCoinDisplay);
        Statistics.GetInstance().UnregisterUpdateCallback(RefreshCoinDisplay);
    }

    void RefreshCoinDisplay()
    {
        coinAmount = Statistics.GetInstance().GetTransactional(transactionalStat);
        coinLabel.text = Utils.FormatNumber(coinAmount);
    }
}
