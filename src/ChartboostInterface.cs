/// <summary>
/// Chartboost ads through the platform.
/// </summary>
public class ChartboostInterface
{
	public delegate void InterstitialCallback(bool interstitialShown);

	private static ChartboostInterface instance = new ChartboostInterface();

	public static ChartboostInterface GetInstance()
	{
		return instance;
	}

	public bool InterstitialLoaded()
	{
		return ExternalInterface.Instance.ChartboostInterstitialLoaded();
	}

	/// <summary>
	/// The callback is always called, told whether an interstitial was shown, so the caller can
	/// go on either way.
	/// </summary>
	public void ShowInterstitial(InterstitialCallback callback)
	{
		bool shown = InterstitialLoaded();
		if (shown)
		{
			ExternalInterface.Instance.ChartboostShowInterstitial();
		}
		callback(shown);
	}
}
