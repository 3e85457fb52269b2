using UnityEngine;

/// <summary>
/// The game's way to its platform: social networks, store, billing, analytics, ads and device
/// details. Each platform overrides the calls; this build runs on Android.
/// </summary>
public abstract class ExternalInterface
{
	private static ExternalInterface instance;

	/// <summary>
	/// Made on first use, since LocalStorage needs the device ID before Startup runs.
	/// </summary>
	public static ExternalInterface Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AndroidExternalInterface();
			}
			return instance;
		}
	}

	/// <summary>
	/// Platform setup at launch; a platform with nothing to set up keeps this empty.
	/// </summary>
	public virtual void Startup()
	{
	}

	/// <summary>
	/// Reports achievement progress (0 to 100) to the platform's achievement service; a platform
	/// without one keeps nothing.
	/// </summary>
	public virtual void SaveAchievement(string id, float percent)
	{
	}

	public abstract string GetLocale();

	public abstract void FacebookLogin();
	public abstract void FacebookLogout();
	public abstract void FacebookRequestUserData();
	public abstract void FacebookRequestFriends();
	public abstract bool FacebookSessionValid();
	public abstract void FacebookInviteFriend(string id, string title, string message);
	public abstract void FacebookPostToWall(string score, string description, string link, string imageURL, string caption);

	public abstract void TwitterSendTweet(string tweet);
	public abstract void FacebookLike();
	public abstract void TwitterFollow();
	public abstract void GooglePlus1();

	public abstract string GetDeviceID();
	public abstract string LoadUserID();
	public abstract void SaveUserID(string id);
	public abstract void SaveScoreToPlatformLeaderboard(long score, GameFlowController.GameModeType mode);
	public abstract void ShowPlatformLeaderboard(GameFlowController.GameModeType mode);
	public abstract void LoadPlatformFriends();
	public abstract void GoToAppStore();
	public abstract int WriteNameTexture(string name, int width, int height, int textureHandle, int mipmapCount, int maxTextWidth, int maxTextHeight);

	public abstract bool IAPDataLoaded();
	public abstract string IAPGetPrice(string sku);
	public abstract bool IAPGetPurchased(string sku);
	public abstract void IAPRequestPurchase(string sku);
	public abstract void IAPVerifyPurchase(string sku);

	public abstract void TrackUserID(string id);
	public abstract void TrackUserGender(bool male);
	public abstract void TrackEvent(string eventName);
	public abstract void TrackEventWithParameters(string eventName, string parameters);
	public abstract void TrackTimedEvent(string eventName);
	public abstract void TimedEventComplete(string eventName);

	public abstract void TapjoyRefresh();
	public abstract void TapjoyClear();
	public abstract int TapjoyCoinsEarned();
	public abstract void TapjoyShowOffers();

	public abstract void ChartboostShowMoreApps();
	public abstract void ChartboostShowInterstitial();
	public abstract bool ChartboostInterstitialLoaded();

	public abstract void OpenExternalAppLink(string app);
	public abstract void StartExperiments();
	public abstract void ReportGoal(string goalName);
}
