/*
 * Decides when each configured unlock's requirements are met, records it in BooleanStore, pays its
 * rewards and queues the notices that announce it. Stat and config callbacks do not check unlocks
 * themselves. They only raise a flag, and Update runs VerifyUnlocks once the backend is not
 * waiting on a save. Announcements take two paths: achievements and mission notices go into
 * achievementQueue and Update shows them one per frame as drop-downs. Unlock and reward popups go
 * into notificationQueue and are shown one at a time, with each further one opened from
 * AcknowledgedNotification. A visible popup pauses the game and limits notifications to drop-downs
 * until the queue drains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockManager : MonoBehaviour
{
	/// <summary>
	/// A queued drop-down entry. Achievement entries use unlock, and Mission entries use the two
	/// instruction strings.
	/// </summary>
	private class PendingNotification
	{
		public enum NotificationType
		{
			Achievement,
			Mission
		}
		
		public NotificationType	type;
		public UnlockObject		unlock;
		public string				instructions;
		public string				instructions2;
	}
	
	/// <summary>
	/// A queued popup entry. Unlock entries carry the UnlockObject. Reward and RankReward entries
	/// carry a ready-made title, description and icon, and only RankReward entries carry a texture.
	/// </summary>
	public class PendingUnlockNotification
	{
		public enum UnlockNotificationType
		{
			Unlock,
			Reward,
			RankReward
		}
		
		public UnlockNotificationType	type;
		public string 					title;
		public string 					description;
		public string 					icon;
		public Texture2D				textureName;
		public UnlockObject				unlock;
	};
	
	/// <summary>
	/// Selects which computed value GetUnlockProgress uses when a parameter has isCustomAchievement
	/// set. VerifySpecialUnlocks does the mapping.
	/// </summary>
	public enum CustomAchievements
	{
		GetHighestUpgradeLevel,
		GetNumberMalwear,
		GetNumberLevelsUnlocked
	}
	
	public GameObject				unlockNotification;
	public GameObject				rankUpRewardNotification;
	public Notification				unlockAchievement;
	public Notification				missionCompleteNotification;
	public AchievementsDisplay 	achievementProgress;
	public AudioClip				unlockSFX;
	/// <summary>
	/// Every unlock this manager checks, set in the inspector. VerifyUnlocks reads
	/// unlockParameters[0] of each entry, so each entry needs at least one primary parameter.
	/// </summary>
	public UnlockObject[]			unlocks;
	public BackendInterface			backend;

	private AudioDirector						audioDirector;
	/// <summary>
	/// Stat and config callbacks set this flag, and Update clears it after running VerifyUnlocks,
	/// so many changes in one frame cost only one check.
	/// </summary>
	private bool								timeToVerifyUnlocks;
	/// <summary>
	/// True when a popup was queued while none could be shown. Update then opens the head of
	/// notificationQueue once CanShowPopupNow allows it.
	/// </summary>
	private bool								notificationPending;
	/// <summary>
	/// Set by ShowNotification and cleared when AcknowledgedNotification drains the queue. While it
	/// is true, new popups are appended to the queue instead of being shown.
	/// </summary>
	private bool								notificationVisible;
	private List<PendingUnlockNotification>		notificationQueue = new List<PendingUnlockNotification>();
	private List<PendingNotification>			achievementQueue = new List<PendingNotification>();
	/// <summary>
	/// Maps an unlock's BooleanName to its definition and is filled in Awake. The public getters
	/// index it directly, so an unknown name throws KeyNotFoundException.
	/// </summary>
	private Dictionary<BooleanStore.BooleanName, UnlockObject>	unlockMap = new Dictionary<BooleanStore.BooleanName, UnlockObject>();
	
	public bool NotificationVisible
	{
		get { return notificationVisible; }
	}

	// allows any package to get the instance
	private static UnlockManager instance = null;
	
	public static UnlockManager GetInstance()
	{
		return instance;
	}

	// Use this for initialization
	void Awake ()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
		instance = this;
		
		// A duplicate BooleanName overwrites the earlier entry, so the last one in unlocks wins.
		for (int i = 0; i < unlocks.Length; i++)
			unlockMap[unlocks[i].unlock] = unlocks[i];
		
		timeToVerifyUnlocks = false;
	}
	
	private IEnumerator Start()
	{
		audioDirector = AudioDirector.GetDirector();
		
		// Nothing below runs until the backend's first state sync completes, so the first unlock
		// check sees synced stats.
		yield return StartCoroutine(backend.WaitForFirstStateSync());
		
		Statistics.GetInstance().RegisterUpdateCallback(new Statistics.StatsUpdatedCallback(NotifyStatsChanged));
		Statistics.GetInstance().RegisterChangedCallback(new Statistics.StatsChangedCallback(NotifyStatsChanged));
		VersionHacksManager.GetInstance().ApplyHacks();
		// ConfigChanged is called once here, before VerifyUnlocks, so the disableForNow flags from
		// the current config are in place for the first check.
		Statistics.GetInstance().RegisterConfigChangedCallback(ConfigChanged);
		ConfigChanged(Statistics.GetInstance().GetConfig());
		
		// If a save result is pending, VerifyUnlocks returns at once, and the first real check
		// waits for a later stats callback or for the flag that ConfigChanged raises.
		VerifyUnlocks();
		
		//this keeps all of the completed achievements in sync
		SyncAchievements();
	}
	
	public string GetStatHeading(BooleanStore.BooleanName lockedObject)
	{
		return Localization.instance.Get(unlockMap[lockedObject].statString);
	}
	
	public int GetNumberOfRequirements(BooleanStore.BooleanName lockedObject)
	{
		return unlockMap[lockedObject].unlockParameters.Length;
	}
	
	/// <summary>
	/// Reads only the first primary parameter, the same one VerifyUnlocks uses to decide whether an
	/// unlock counts as an achievement.
	/// </summary>
	public int GetAchievementWorth(BooleanStore.BooleanName lockedObject)
	{
		return unlockMap[lockedObject].unlockParameters[0].achievementWorth;
	}
	
	public bool GetDisableForNow(BooleanStore.BooleanName lockedObject)
	{
		return unlockMap[lockedObject].disableForNow;
	}
	
	/// <summary>
	/// Takes the larger of the highest store upgrade level and the highest perk level, narrowing
	/// each to int before the comparison.
	/// </summary>
	public int GetHighestUpgradeLevel(long upgradeLevel)
	{
		long maxLevelUpgrade = StoreManager.GetInstance().GetHighestUpgradeLevel(StoreManager.StoreItemTypes.StoreUpgrade);
		long maxLevelPerk = StoreManager.GetInstance().GetHighestUpgradeLevel(StoreManager.StoreItemTypes.StorePerk);
		return Mathf.Max((int)maxLevelUpgrade, (int)maxLevelPerk);
	}
	
	public long GotNumberOfMalwear(long goal)
	{
		return StoreManager.GetInstance().GetNumberOfMalwear();
	}
	
	/// <summary>
	/// Counts the starting level plus each of seven unlocked-area flags, so the result ranges from
	/// 1 to 8.
	/// </summary>
	public long GotNumberOfLevelsUnlocked(long goal)
	{
		int total = 1; //only 1 level is unlocked when we start the game
		if (BooleanStore.GetInstance().Get(BooleanStore.BooleanName.CandylandUnlocked))
			total++;
		if (BooleanStore.GetInstance().Get(BooleanStore.BooleanName.ArcticUnlocked))
			total++;
		if (BooleanStore.GetInstance().Get(BooleanStore.BooleanName.ForestUnlocked))
			total++;
		if (BooleanStore.GetInstance().Get(BooleanStore.BooleanName.DesertUnlocked))
			total++;
		if (BooleanStore.GetInstance().Get(BooleanStore.BooleanName.WukAreaUnlocked))
			total++;
		if (BooleanStore.GetInstance().Get(BooleanStore.BooleanName.MoonAreaUnlocked))
			total++;
		if (BooleanStore.GetInstance().Get(BooleanStore.BooleanName.SwampUnlocked))
			total++;
		
		return total;
	}
	
	/// <summary>
	/// Modes other than Timed, Survival and Normal count as always unlocked.
	/// </summary>
	public bool IsGameModeUnlocked(GameFlowController.GameModeType mode)
	{
		bool result;
		
		switch (mode)
		{
		case GameFlowController.GameModeType.Timed:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.TimedModeUnlocked);
			break;
		case GameFlowController.GameModeType.Survival:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.SurvivalModeUnlocked);
			break;				
		case GameFlowController.GameModeType.Normal:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.NormalModeUnlocked);
			break;
		default:
			result = true;
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Island is always open. An area without a case logs an error and is reported as locked.
	/// </summary>
	public bool IsEnvironmentUnlocked(LevelSelect.Area area)
	{
		bool result = false;
		
		switch (area)
		{
		case LevelSelect.Area.Arctic:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.ArcticUnlocked);
			break;
		case LevelSelect.Area.Desert:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.DesertUnlocked);
			break;
		case LevelSelect.Area.Forest:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.ForestUnlocked);
			break;
		case LevelSelect.Area.Island:
			result = true;
			break;
		case LevelSelect.Area.Swamp:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.SwampUnlocked);
			break;
		case LevelSelect.Area.Candy:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.CandylandUnlocked);
			break;
		case LevelSelect.Area.Moon:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.MoonAreaUnlocked);
			break;
		case LevelSelect.Area.WukArea:
			result = BooleanStore.GetInstance().Get(BooleanStore.BooleanName.WukAreaUnlocked);
			break;
		default:
			Logger.Error("Unknown environment queried for unlock status!");
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Checks the parameter's flags in a fixed order: transactional, then unlock flag, then custom,
	/// then plain long stat. The first flag that is set wins. An unlock flag yields 0 or 1, which
	/// is meant to be compared against a threshold such as 1.
	/// </summary>
	private long GetUnlockProgress(UnlockParameters parameter)
	{
		long result = 0;
		
		if (parameter.isTransactional)
		{
			result = Statistics.GetInstance().GetTransactional(parameter.transactionalStat);
		}
		else if (parameter.isUnlockStat)
		{
			result = 0;
			if (BooleanStore.GetInstance().Get(parameter.unlockStat))
				result = 1;
		}
		else if (parameter.isCustomAchievement)
			result = VerifySpecialUnlocks(parameter.customAchievements, parameter.statParameters);
		else
		{
			result = Statistics.GetInstance().GetLong(parameter.stat);
		}
		
		return result;
	}
	
	/// <summary>
	/// Every parameter must reach its statParameters threshold. The loop stops at the first miss,
	/// and an empty array counts as met.
	/// </summary>
	private bool UnlockParametersMet(UnlockParameters[] parameters)
	{
		bool unlocked = true;
		
		for (int i = 0; i < parameters.Length; i++)
		{
			long stat = GetUnlockProgress(parameters[i]);
			
			if (stat < parameters[i].statParameters)
			{
				unlocked = false;
				break;
			}
		}
		
		return unlocked;
	}
	
	/// <summary>
	/// Tests a single parameter by index, which lets VerifyUnlocks treat alternate parameters as
	/// any-one-of.
	/// </summary>
	private bool UnlockParametersMetSingly(UnlockParameters[] parameters, int index)
	{
		bool unlocked = true;
		
		long stat = GetUnlockProgress(parameters[index]);
		
		if (stat < parameters[index].statParameters)
			unlocked = false;
		
		return unlocked;
	}
	
	private bool ShowProgress(UnlockParameters[] parameters)
	{
		bool showProgress = false;
		
		for (int i= 0; i < parameters.Length; i++)
		{
			long stat = GetUnlockProgress(parameters[i]);
			
			if ((Mathf.CeilToInt(((float)stat / 10.0f)) == parameters[i].statParameters) ||
				(Mathf.CeilToInt(((float)stat / 25.0f)) == parameters[i].statParameters) ||
				(Mathf.CeilToInt(((float)stat / 50.0f)) == parameters[i].statParameters) ||
				(Mathf.CeilToInt(((float)stat / 75.0f)) == parameters[i].statParameters) ||
				(Mathf.CeilToInt(((float)stat / 90.0f)) == parameters[i].statParameters))
			{
					showProgress = false;
					break;
			}
		}
		
		return showProgress;
	}
	
	/// <summary>
	/// Builds the text and progress for one requirement of an unlock. index must be valid for
	/// unlockParameters, and an unknown lockedObject throws from the dictionary lookup.
	/// </summary>
	public void GetInstructionsForUnlock(BooleanStore.BooleanName lockedObject, int index, out string instructions, out float percentage, out bool completed)
	{
		instructions = string.Empty;
		completed = false;
		percentage = 0.0f;
		
		UnlockObject unlockObject = unlockMap[lockedObject];
		if (unlockObject != null)
		{
			string instructionFormat = Localization.instance.Get(unlockObject.unlockParameters[index].unlockVerbString);
			// The localized verb string receives the formatted threshold as its {0}, unless
			// hideParametersFromString is set.
			if (unlockObject.unlockParameters[index].hideParametersFromString == false)
				instructions = string.Format(instructionFormat, Utils.FormatNumber(unlockObject.unlockParameters[index].statParameters));
			else
				instructions = instructionFormat;
			
			long stat = GetUnlockProgress(unlockObject.unlockParameters[index]);
			
			// A requirement counts as done when its own stat reaches the threshold or when the
			// whole unlock is already set. In the second case it shows 100% even while the stat is
			// below the threshold.
			if ((stat >= unlockObject.unlockParameters[index].statParameters) || BooleanStore.GetInstance().Get(lockedObject))
			{
				completed = true;
				percentage = 1.0f;
			}
			else
			{
				completed = false;
				string formattedProgress = Utils.FormatNumber(stat);
				// Example: with threshold 500 and stat 120, percentage is 0.24, and with
				// showProgress the text gets a space plus the progress format filled with "120"
				// and "500". A stat of zero or less leaves percentage at 0 and shows "0".
				if (stat > 0)
					percentage = (float)stat / (float)unlockObject.unlockParameters[index].statParameters;
				else
					formattedProgress = "0";
				
				if (unlockObject.unlockParameters[index].showProgress)
				{
					string progressFormat = Localization.instance.Get("UnlockProgressFormat");
					instructions += " " + string.Format(progressFormat, formattedProgress, Utils.FormatNumber(unlockObject.unlockParameters[index].statParameters));
				}
			}
		}
	}
	
	/// <summary>
	/// Reports progress on an achievement (achievementWorth above zero) to ExternalInterface as a
	/// 0–100 value, using only the first primary parameter. For example, stat 3 of 10 sends 30, and
	/// a unlock already set sends 100.
	/// </summary>
	private void SyncAchievement(UnlockObject unlock)
	{
		if (unlock.unlockParameters[0].achievementWorth > 0)
		{
			long stat = GetUnlockProgress(unlock.unlockParameters[0]);
			
			float percentage = 0.0f;
			
			if ((stat >= unlock.unlockParameters[0].statParameters) || BooleanStore.GetInstance().Get(unlock.unlock))
			{
				percentage = 1.0f;
			}
			else if (stat > 0)
			{
				percentage = (float)stat / (float)unlock.unlockParameters[0].statParameters;
			}

			// Zero progress is never sent.
			if (percentage > 0.0f)
				ExternalInterface.Instance.SaveAchievement("" + unlock.unlock, percentage*100f);
		}
	}
	
	/// <summary>
	/// Pushes current progress for every achievement after the first sync, so the external record
	/// matches local state.
	/// </summary>
	private void SyncAchievements()
	{
		for (int i = 0; i < unlocks.Length; i++)
		{			
			if (unlocks[i].unlockParameters[0].achievementWorth > 0)
				SyncAchievement(unlocks[i]);
		}
	}
	
	/// <summary>
	/// Maps a CustomAchievements value to its computed count. statParam is passed through, and a
	/// value with no case gives 0.
	/// </summary>
	private long VerifySpecialUnlocks(CustomAchievements myCase, long statParam)
	{
		long result = 0;
		switch(myCase)
		{
		case CustomAchievements.GetHighestUpgradeLevel:
		{
			result = GetHighestUpgradeLevel(statParam);
			break;
		}
		case CustomAchievements.GetNumberMalwear:
		{
			result = GotNumberOfMalwear(statParam);
			break;
		}
		case CustomAchievements.GetNumberLevelsUnlocked:
		{
			result = GotNumberOfLevelsUnlocked(statParam);
			break;
		}
		}
		return result;
	}
	
	/// <summary>
	/// Sets each not-yet-set unlock whose requirements are met and that is not disabled, then
	/// announces it, logs analytics and pays its rewards. The whole pass is skipped while a save
	/// result is pending.
	/// </summary>
	private void VerifyUnlocks()
	{
		if (backend.WaitingForSaveResult)
			return;
		
		for (int i = 0; i < unlocks.Length; i++)
		{
			if (BooleanStore.GetInstance().Get(unlocks[i].unlock) == false)
			{
				// Primary parameters are all required. Alternates are tried only if the primary
				// check fails, and any single alternate is enough.
				bool unlocked = UnlockParametersMet(unlocks[i].unlockParameters);
				bool hideNotification = false;

				if (unlocks[i].alternateUnlockParameters.Length > 0 && unlocked == false)
				{
					// When alternates are checked, the hide flag comes from the first alternate.
					// Otherwise it is filled from the first primary parameter once the unlock
					// succeeds.
					hideNotification = unlocks[i].alternateUnlockParameters[0].hideNotification;
					for (int j = 0; j < unlocks[i].alternateUnlockParameters.Length; j++)
					{
						unlocked = UnlockParametersMetSingly(unlocks[i].alternateUnlockParameters, j);
						if (unlocked)
							break;
					}
				}
				
				// A locked but enabled achievement has its partial progress reported on every
				// check.
				if (unlocked == false && unlocks[i].disableForNow == false)
				{
					if (unlocks[i].unlockParameters[0].achievementWorth > 0)
						SyncAchievement(unlocks[i]);
				}

				if (unlocked && (unlocks[i].disableForNow == false))
				{
					// The flag is set before anything else, so later checks skip this unlock and
					// it is announced and rewarded only once.
					BooleanStore.GetInstance().Set(unlocks[i].unlock, true);
					
					if (hideNotification == false)
						hideNotification = unlocks[i].unlockParameters[0].hideNotification;
					
					// Achievements never get a popup. They go to the drop-down queue and are
					// reported complete at 100, whatever hideNotification says.
					if (unlocks[i].unlockParameters[0].achievementWorth > 0)
					{
						PendingNotification notification = new PendingNotification();
						notification.type = PendingNotification.NotificationType.Achievement;
						notification.unlock = unlocks[i];
						achievementQueue.Add(notification);
						ExternalInterface.Instance.SaveAchievement("" + unlocks[i].unlock, 100f);
					}
					else if (hideNotification == false)
					{
						PendingUnlockNotification notification = new PendingUnlockNotification();
						notification.type = PendingUnlockNotification.UnlockNotificationType.Unlock;
						notification.unlock = unlocks[i];
						
						// Keeps arrival order: a popup is shown at once only when nothing is
						// queued or visible and CanShowPopupNow passes. Otherwise it waits in the
						// queue, and notificationPending lets Update open it later.
						if ((notificationQueue.Count > 0) || notificationVisible)
							notificationQueue.Add(notification);
						else if (CanShowPopupNow())
							ShowNotification(notification);
						else
						{
							notificationQueue.Add(notification);
							notificationPending = true;
						}
					}
					
					if (unlocks[i].unlockParameters[0].achievementWorth > 0)
						Analytics.LogEventWithValue("Achievement: " + unlocks[i].statString, 1);
					else
						Analytics.LogEventWithValue("Unlocked: " + unlocks[i].statString, 1);
					
					// Each reward is paid as a Reward-type entry, which can add more popups after
					// the unlock's own popup.
					if (unlocks[i].unlockRewards.Length > 0)
					{
						for (int j = 0; j < unlocks[i].unlockRewards.Length; j++)
							PayOutReward(unlocks[i].unlockRewards[j], PendingUnlockNotification.UnlockNotificationType.Reward);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Credits a reward to its transactional stat, then optionally queues a popup using the same
	/// ordering rules as VerifyUnlocks.
	/// </summary>
	public void PayOutReward(UnlockRewards reward, PendingUnlockNotification.UnlockNotificationType rewardType)
	{
		if (reward.addCumulatively)
		{
			Statistics.GetInstance().AddAnonymousPurchaseTransaction(reward.transactionalStat, reward.amount);
		}
		else
		{
			// Non-cumulative rewards only top up to the amount. A current total of 30 with amount
			// 100 adds 70, and a current total of 120 adds nothing.
			long currentTotal = Statistics.GetInstance().GetTransactional(reward.transactionalStat);
			if (currentTotal < reward.amount)
				Statistics.GetInstance().AddAnonymousPurchaseTransaction(reward.transactionalStat, (int)(reward.amount - currentTotal));
		}
		
		if (reward.addToUnlockNotifications)
		{
			PendingUnlockNotification notification = new PendingUnlockNotification();
			notification.type = rewardType;
			notification.description = Localization.instance.Get(reward.descriptionText);
			// The localized title receives the formatted amount as its {0}.
			notification.title = string.Format(Localization.instance.Get(reward.titleText), Utils.FormatNumber(reward.amount));
			notification.icon = reward.icon;
			// Only RankReward entries carry a texture, which ShowNotification shows on a separate
			// prefab.
			if (notification.type == PendingUnlockNotification.UnlockNotificationType.RankReward)
				notification.textureName = reward.textureName;
			
			if ((notificationQueue.Count > 0) || notificationVisible)
				notificationQueue.Add(notification);
			else if (CanShowPopupNow())
				ShowNotification(notification);
			else
			{
				notificationQueue.Add(notification);
				notificationPending = true;
			}
		}
	}
	
	/// <summary>
	/// Applies per-unlock enable switches from the config's unlocksEnabled map, keyed by the
	/// unlock's enum name. Unlocks whose names are absent from the map keep their current
	/// disableForNow.
	/// </summary>
	private void ConfigChanged(Dictionary<string, object> newState)
	{
		if (newState.ContainsKey("unlocksEnabled"))
		{
			// The cast assumes the value is a string-to-object dictionary whose entries hold bool
			// values.
			Dictionary<string, object> unlockData = (Dictionary<string, object>)newState["unlocksEnabled"];
			if ((unlockData != null) && (unlockData.Count > 0))
			{
				for (int i = 0; i < unlocks.Length; i++)
				{
					string name = unlocks[i].unlock.ToString();
					if (unlockData.ContainsKey(name))
						unlocks[i].disableForNow = !(bool)unlockData[name];
				}
			}
			
			// Raises the check flag whenever the key is present, even if the map is empty, so
			// Update re-runs VerifyUnlocks.
			NotifyStatsChanged();
		}
	}
	
	private void NotifyStatsChanged()
	{
		timeToVerifyUnlocks = true;
	}
	
	/// <summary>
	/// A popup needs a menu change to be allowed, notifications at level Everything, and no popup
	/// already showing. ShowNotification drops the level to DropDownOnly, so this stays false while
	/// a popup is up.
	/// </summary>
	private bool CanShowPopupNow()
	{
		GameFlowController gameFlowController = GameFlowController.GetInstance();
		
		return gameFlowController.CanChangeMenu && (gameFlowController.NotificationsAllowed == GameFlowController.NotificationLevel.Everything) && !GameFlowController.GetInstance().PopupShowing;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The flag is kept while a save result is pending, so the check is deferred, not lost.
		if (timeToVerifyUnlocks && !backend.WaitingForSaveResult)
		{
			VerifyUnlocks();
			timeToVerifyUnlocks = false;
		}
		
		// Shows at most one drop-down per frame, and only when notifications are not fully off and
		// both notification widgets can show.
		if ((achievementQueue.Count > 0) && (GameFlowController.GetInstance().NotificationsAllowed != GameFlowController.NotificationLevel.None) && unlockAchievement.CanShow && missionCompleteNotification.CanShow)
		{
			PendingNotification thisOne = achievementQueue[0];
			achievementQueue.RemoveAt(0);
			
			if (thisOne.type == PendingNotification.NotificationType.Achievement)
				ShowAchievement(thisOne.unlock);
			else if (thisOne.type == PendingNotification.NotificationType.Mission)
				ShowMissionNotification(thisOne.instructions, thisOne.instructions2);
		}

		// Opens only the head of the queue. Later entries are shown one by one from
		// AcknowledgedNotification.
		if (notificationPending && CanShowPopupNow())
		{
			if (notificationQueue.Count > 0)
			{
				PendingUnlockNotification thisOne = notificationQueue[0];
				notificationQueue.RemoveAt(0);
				ShowNotification(thisOne);
			}

			// Cleared even when the queue was empty.
			notificationPending = false;
		}
	}
	
	/// <summary>
	/// Shows the achievement drop-down with the unlock's icon, if it has one, and its localized
	/// name tinted inside the AchievementUnlockedFormat text.
	/// </summary>
	private void ShowAchievement(UnlockObject unlock)
	{
		unlockAchievement.Show();
		NotificationParams parms = unlockAchievement.gameObject.GetComponentInChildren<NotificationParams>();
		if (unlock.icon != string.Empty)
			parms.icon.spriteName = unlock.icon;
		audioDirector.PlayOneShot(unlockSFX, true);
		
		Color32 myColor = new Color32(156,222,255,255);
		// Formats the color as the six-digit hex "9CDEFF", so the name becomes "[9CDEFF]name[-]"
		// in the displayed text.
		string hex = string.Format("{0:X2}{1:X2}{2:X2}", myColor.r, myColor.g, myColor.b);
		
		string unlockString = Localization.instance.Get(unlock.statString);
		string displayString = "[" + hex + "]" + unlockString + "[-]";
		parms.popUpDescription.text = string.Format(Localization.instance.Get("AchievementUnlockedFormat"), displayString);
	}
	
	private void ShowMissionNotification(string instructions, string instructions2)
	{
		missionCompleteNotification.Show();
		NotificationParams parms = missionCompleteNotification.gameObject.GetComponentInChildren<NotificationParams>();
		audioDirector.PlayOneShot(unlockSFX, true);
		parms.popUpDescription.text = instructions;
		parms.popUpDescriptionDetail.text = instructions2;
	}
	
	/// <summary>
	/// Fills and opens the popup for one queued entry. A prefab is pushed only when no popup is
	/// visible, so a following entry of the same kind reuses the open menu.
	/// </summary>
	private void ShowNotification(PendingUnlockNotification unlock)
	{
		if (notificationVisible == false)
		{
			if (unlock.type != PendingUnlockNotification.UnlockNotificationType.RankReward)
				GameFlowController.GetInstance().PushPopupMenu(unlockNotification);
			else
				GameFlowController.GetInstance().PushPopupMenu(rankUpRewardNotification);
		}
		// Limits notifications to drop-downs, which keeps CanShowPopupNow false so new popups
		// queue behind this one.
		GameFlowController.GetInstance().NotificationsAllowed = GameFlowController.NotificationLevel.DropDownOnly;
		
		notificationVisible = true;
		
		NotificationParams parms;
		if (unlock.type != PendingUnlockNotification.UnlockNotificationType.RankReward)
			parms = unlockNotification.GetComponent<NotificationParams>();
		else
			parms = rankUpRewardNotification.GetComponent<NotificationParams>();

		// audioDirector is only assigned in Start, so the sound is skipped while it is still null.
		if (audioDirector != null)
			audioDirector.PlayOneShot(unlockSFX, true);
		
		if (unlock.type == PendingUnlockNotification.UnlockNotificationType.Unlock)
		{
			parms.title.text = Localization.instance.Get("UnlockedTitle");
				
			UnlockObject statUnlock = unlock.unlock;
			parms.popUpDescription.text = Localization.instance.Get(statUnlock.statString);
			parms.popUpDescriptionDetail.text = Localization.instance.Get(statUnlock.additionalDescriptionText);
			// Routes the popup's second button to AcknowledgedNotification on this object, which
			// opens the next queued entry or closes the popup.
			parms.message.functionName2 = "AcknowledgedNotification";
			parms.message.target2 = gameObject;
			
			if (statUnlock.unlockType == UnlockTypeEnums.none || statUnlock.unlockType == UnlockTypeEnums.powerup)
			{
				Utils.SetActiveRecursively(parms.switchNowObject, false);
				Utils.SetActiveRecursively(parms.equipObject, false);
			}
			else if (statUnlock.unlockType == UnlockTypeEnums.level)
			{
				Utils.SetActiveRecursively(parms.switchNowObject, true);
				Utils.SetActiveRecursively(parms.equipObject, false);
				// Level and mode unlocks route the first button to the unlock's functionName plus
				// "TryItNow" and clear the second-button route.
				parms.message.functionName = statUnlock.functionName + "TryItNow";
				parms.message.target = LevelSelect.GetInstance().gameObject;
				parms.message.functionName2 = string.Empty;
				parms.message.target2 = null;
			}
			else if (statUnlock.unlockType == UnlockTypeEnums.mode)
			{
				Utils.SetActiveRecursively(parms.switchNowObject, true);
				Utils.SetActiveRecursively(parms.equipObject, false);
				parms.message.functionName = statUnlock.functionName + "TryItNow";
				parms.message.target = GameFlowController.GetInstance().gameObject;
				parms.message.functionName2 = string.Empty;
				parms.message.target2 = null;
			}
			else if (statUnlock.unlockType == UnlockTypeEnums.malwear)
			{
				Utils.SetActiveRecursively(parms.switchNowObject, false);
				Utils.SetActiveRecursively(parms.equipObject, true);
				// Uses the first reward's malwear, so a malwear unlock needs at least one reward.
				MalwearEquipHotkey malwearEquipHotkey = parms.equipObject.GetComponentInChildren<MalwearEquipHotkey>();
				malwearEquipHotkey.SetUp(statUnlock.unlockRewards[0].malwear);
				parms.message.functionName = string.Empty;
				parms.message.target = null; 
				parms.message.functionName2 = string.Empty;
				parms.message.target2 = null;
			}
			
			// One of the three icon widgets is enabled per level, mode, powerup or malwear type. A
			// none type leaves the widgets as they were.
			if (statUnlock.unlockType == UnlockTypeEnums.level || statUnlock.unlockType == UnlockTypeEnums.mode)
			{
				parms.iconModeLevel.enabled = true;
				
				parms.iconModeLevel.mainTexture = statUnlock.textureForModeOrLevel;
				parms.icon.enabled = false;
				parms.iconMalwear.enabled = false;
			}
			else if(statUnlock.unlockType == UnlockTypeEnums.powerup)
			{
				parms.icon.enabled = true;
				parms.icon.spriteName = statUnlock.icon;
				parms.iconModeLevel.enabled = false;
				parms.iconMalwear.enabled = false;				
			}
			else if(statUnlock.unlockType == UnlockTypeEnums.malwear)
			{
				parms.iconMalwear.enabled = true;
				parms.iconMalwear.spriteName = statUnlock.icon;
				parms.iconMalwear.MakePixelPerfect();
				parms.icon.enabled = false;
				parms.iconModeLevel.enabled = false;				
			}
			
		}
		else if ((unlock.type == PendingUnlockNotification.UnlockNotificationType.Reward) || (unlock.type == PendingUnlockNotification.UnlockNotificationType.RankReward))
		{
			parms.popUpDescription.text = unlock.title;
			parms.popUpDescriptionDetail.text = unlock.description;
			if (unlock.type == PendingUnlockNotification.UnlockNotificationType.Reward)
			{
				parms.title.text = Localization.instance.Get("UnlockBonusReward");
				Utils.SetActiveRecursively(parms.equipObject, false);
				Utils.SetActiveRecursively(parms.switchNowObject, false);
				parms.icon.enabled = true;
				parms.icon.spriteName = unlock.icon;
				parms.iconMalwear.enabled = false;
				parms.iconModeLevel.enabled = false;
			}
			else if (unlock.type == PendingUnlockNotification.UnlockNotificationType.RankReward)
			{
				parms.title.text = Localization.instance.Get("RankUp");
				parms.iconModeLevel.mainTexture = unlock.textureName;
				// Rank rewards hide the text and show the texture plus both button groups.
				parms.HideText();
				Utils.SetActiveRecursively(parms.equipObject, true);
				Utils.SetActiveRecursively(parms.switchNowObject, true);
				parms.iconModeLevel.enabled = true;
			}

		}
		
		// Every shown popup pauses the game. AcknowledgedNotification unpauses it only when the
		// queue is empty.
		GameFlowController.GetInstance().Pause();
	}
	
	/// <summary>
	/// Mission notices share achievementQueue, so they interleave with achievements in arrival
	/// order.
	/// </summary>
	public void AddMissionNotificationToQueue(string instructions, string instructions2)
	{
		PendingNotification notification = new PendingNotification();
		notification.type = PendingNotification.NotificationType.Mission;
		notification.instructions = instructions;
		notification.instructions2 = instructions2;
		achievementQueue.Add(notification);
	}
	
	/// <summary>
	/// Called from the popup's second button. With more queued, the next popup reuses the open
	/// menu, except a rank reward, or any popup after one, which pops the menu first so
	/// ShowNotification pushes its own prefab. Returns false once the queue is drained, after
	/// restoring notifications and unpausing in the pop callback.
	/// </summary>
	public bool AcknowledgedNotification()
	{
		if (notificationQueue.Count > 0)
		{
			PendingUnlockNotification thisOne = notificationQueue[0];
			notificationQueue.RemoveAt(0);
			if (thisOne.type == PendingUnlockNotification.UnlockNotificationType.RankReward || rankUpRewardNotification.activeSelf)
			{
				GameFlowController.GetInstance().PopMenu(null);
				notificationVisible = false;
			}
			ShowNotification(thisOne);
			return true;
		}
		GameFlowController.GetInstance().PopMenu(delegate() {
			notificationVisible = false;
			GameFlowController.GetInstance().NotificationsAllowed = GameFlowController.NotificationLevel.Everything;
			GameFlowController.GetInstance().Unpause();
		} );
		return false;
	}
	
	/// <summary>
	/// Tells callers how many popups still wait behind the visible one.
	/// </summary>
	public int NotificationQueueCount()
	{
		return notificationQueue.Count;
	}
}
