/*
 * Implements the ExternalInterface calls for Android by forwarding each one to a Java method on
 * the current Unity activity, which is looked up once in the constructor. Every call goes through
 * one of the Call helpers. These check that the activity exists and otherwise log the function
 * name and return a default: null, false or 0. Most overrides pass their arguments straight
 * through under a fixed Java method name. A few convert the return type, such as WriteNameTexture,
 * which reads a float and truncates it to int.
 */
using UnityEngine;

public class AndroidExternalInterface : ExternalInterface
{
	private AndroidJavaClass player;
	private AndroidJavaObject activity;

	/// <summary>
	/// Building the object also sets the application's target frame rate to 60 frames per second.
	/// </summary>
	public AndroidExternalInterface()
	{
		// Override the frame rate
		Application.targetFrameRate = 60;

		player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// GetStatic reads UnityPlayer's static Java field currentActivity as an AndroidJavaObject,
		// which is reused for every later call. If it yields null, all calls fall back to the
		// logged defaults.
		activity = player.GetStatic <AndroidJavaObject>("currentActivity");
	}

	/// <summary>
	/// Forwards args in order as the Java method's parameters. If the activity is null, the call is
	/// skipped and only logged, so the caller gets no indication.
	/// </summary>
	public void CallVoid(string functionName, params object[] args)
	{
		if (activity != null) {
			activity.Call(functionName, args);
		}
		else {
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}
	}

	/// <summary>
	/// Returns null when the activity is missing, so callers such as GetLocale and GetDeviceID can
	/// receive null.
	/// </summary>
	public string CallReturnString(string functionName, params object[] args) 
	{ 
		string returnObject = null;
		if (activity != null) {
			returnObject = activity.Call<string>(functionName, args);
		}
		else {
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}

		return returnObject;
	}

	/// <summary>
	/// Returns false when the activity is missing, so IAPDataLoaded and FacebookSessionValid then
	/// read as false.
	/// </summary>
	public bool CallReturnBool(string functionName, params object[] args) 
	{ 
		bool returnObject = false;
		if (activity != null) {
			returnObject = activity.Call<bool>(functionName, args);
		}
		else {
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}

		return returnObject;
	}

	/// <summary>
	/// Returns 0 without an activity, so WriteNameTexture then returns 0.
	/// </summary>
	public float CallReturnFloat(string functionName, params object[] args) 
	{ 
		float returnObject = 0;
		if (activity != null) {
			returnObject = activity.Call<float>(functionName, args);
		}
		else {
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}

		return returnObject;
	}

	/// <summary>
	/// Returns 0 without an activity, so TapjoyCoinsEarned then reports no coins.
	/// </summary>
	public int CallReturnInt(string functionName, params object[] args) 
	{ 
		int returnObject = 0;
		if (activity != null) {
			returnObject = activity.Call<int>(functionName, args);
		}
		else {
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}
		
		return returnObject;
	}

	public override string GetLocale() 
	{
		return CallReturnString ("getLocale");
	}

	//
	// Facebook Functions
	//
	
	public override void FacebookLogin() 
	{
		CallVoid ("login");
	}

	public override void FacebookLogout()
	{ 
		CallVoid ("logout");
	}

	public override void FacebookRequestUserData()
	{
		CallVoid ("requestUserData");
	}
	
	public override void FacebookRequestFriends()
	{
		CallVoid ("requestUserFriends");
	}
	
	public override bool FacebookSessionValid()
	{
		return CallReturnBool ("isSessionValid");
	}
	
	public override void FacebookInviteFriend(string id, string title, string message)
	{
		CallVoid ("inviteFriend", id, title, message);
	}
	
	public override void FacebookPostToWall(string score, string description, string link, string imageURL, string caption)
	{
		CallVoid ("postToWall", score, description, link, imageURL, caption);
	}

	//
	// Social External Application Functions
	//

	public override void TwitterSendTweet(string tweet) 
	{ 
		CallVoid ("sendTweet", tweet);
	}
	
	public override void FacebookLike() 
	{ 
		CallVoid ("launchFacebook");
	}
	
	public override void TwitterFollow() 
	{ 
		CallVoid ("launchTwitter");
	}

	public override void GooglePlus1() 
	{ 
		CallVoid ("launchGooglePlus");
	}

	//
	// Platform Functions
	//

	public override string GetDeviceID()
	{
		return CallReturnString ("getDeviceId");
	}

	public override string LoadUserID() 
	{ 
		return CallReturnString ("getSavedUserId");
	}

	public override void SaveUserID(string id) 
	{ 
		CallVoid ("saveUserId", id);
	}
	
	// Android store & leaderboards
	public override void SaveScoreToPlatformLeaderboard(long score, GameFlowController.GameModeType mode)
	{

	}

	public override void ShowPlatformLeaderboard(GameFlowController.GameModeType mode)
	{

	}

	public override void LoadPlatformFriends()
	{

	}

	public override void GoToAppStore() 
	{ 
		CallVoid ("goToStore");
	}

	public override int WriteNameTexture(string name, int width, int height, int textureHandle, int mipmapCount, int maxTextWidth, int maxTextHeight)
	{
		// The Java side returns a float, which the cast truncates toward zero, so 37.9 becomes 37.
		return (int)CallReturnFloat ("writeNameTexture", name, width, height, textureHandle, mipmapCount, maxTextWidth, maxTextHeight);
	}

	//
	// Amazon IAP Functions
	// 

	public override bool IAPDataLoaded()
	{
		return CallReturnBool ("purchaseDataAvailable");
	}

	public override string IAPGetPrice(string sku) {
		return CallReturnString ("getItemPrice", sku);
	}

	public override bool IAPGetPurchased(string sku) {
		return CallReturnBool ("getItemOwned", sku);
	}

	public override void IAPRequestPurchase(string sku) {
		// Returns nothing; ownership of the same sku is read separately through IAPGetPurchased.
		CallVoid ("purchaseItem", sku);
	}

	public override void IAPVerifyPurchase(string sku) {
		CallVoid ("verifyPurchase", sku);
	}

	//
	// Analytics Functions
	//

	public override void TrackUserID(string id) 
	{ 
		CallVoid ("trackUserId", id);
	}
	
	public override void TrackUserGender(bool male)
	{ 
		CallVoid ("trackUserGender", male);
	}
	
	public override void TrackEvent(string eventName)
	{ 
		CallVoid ("trackEvent", eventName);
	}
	
	public override void TrackEventWithParameters(string eventName, string parameters) 
	{ 
		// The parameters string is forwarded exactly as Analytics builds it, such as "value=42".
		CallVoid ("trackEventWithParameters", eventName, parameters);
	}
	
	public override void TrackTimedEvent(string eventName) 
	{ 
		CallVoid ("trackTimedEvent", eventName);
	}
	
	public override void TimedEventComplete(string eventName) 
	{ 
		CallVoid ("timedEventComplete", eventName);
	}

	//
	// Tapjoy
	//
	
	public override void TapjoyRefresh() 
	{ 
		CallVoid ("tapjoyRefresh");
	}

	public override void TapjoyClear() 
	{ 
		CallVoid ("tapjoyClear");
	}
	
	public override int TapjoyCoinsEarned() 
	{ 
		return CallReturnInt ("tapjoyGetPointsEarned");
	}
	
	public override void TapjoyShowOffers() 
	{ 
		CallVoid ("tapjoyShowOffers");
	}

	//
	// Chartboost
	//
	
	public override void ChartboostShowMoreApps() 
	{ 
		CallVoid ("chartboostShowMoreApps");
	}
	
	public override void ChartboostShowInterstitial() 
	{ 
		CallVoid ("chartboostShowInterstitial");
	}
	
	public override bool ChartboostInterstitialLoaded() 
	{ 
		return CallReturnBool ("chartboostInterstitialLoaded");
	}

	//
	// External hyperlinks
	//
	
	public override void OpenExternalAppLink(string app) 
	{ 
		CallVoid ("openExternalAppLink", app);
	}

	//
	// A/B Managers
	//
	
	public override void StartExperiments() 
	{ 
		CallVoid ("startExperiments");
	}
	
	public override void ReportGoal(string goalName) 
	{ 
		CallVoid ("reportGoal", goalName);
	}
}
