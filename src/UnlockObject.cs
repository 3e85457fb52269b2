using UnityEngine;



[System.Serializable]
public class UnlockParameters
{	
	public StatNames stat;
	public TransactionalNames transactionalStat;
	public BooleanStore.BooleanName unlockStat;
	public UnlockManager.CustomAchievements customAchievements;
	
	public bool isTransactional;
	public bool isUnlockStat;
	public bool isCustomAchievement;
	
	public int statParameters;
	
	public bool hideParametersFromString;
	public string unlockVerbString;

	public bool showProgress;
	public int achievementWorth;
	public bool hideNotification;
}

[System.Serializable]
public class UnlockRewards
{	
	public TransactionalNames transactionalStat;
	public int amount;
	public bool addCumulatively;
	public bool addToUnlockNotifications;
	
	public string icon;
	public string titleText;
	public string descriptionText;
	public Texture2D textureName;
	
	public MalWearManager.MalWearNames malwear;
	
	//	For stats (like missions) that have stages.   Some unlocks, like extra mission files, require you to have unlocked the
	//	first level of the mission before you access the other mission levels
	public TransactionalNames statToCheckAgainstForValidity; 
}

[System.Serializable]
public class UnlockObject
{	
	public string statString;
	public BooleanStore.BooleanName unlock;
	
	public string icon;
	
	public bool disableForNow;
	
	public Texture2D textureForModeOrLevel;
	
	public string additionalDescriptionText;
	
	//	Unlock criteria
	public UnlockParameters[] unlockParameters;
	/// <summary>
	/// A second set of criteria, separate from unlockParameters.
	/// </summary>
	public UnlockParameters[] alternateUnlockParameters;
	
	public UnlockTypeEnums unlockType;
	public string functionName;
	
	//	Unlock rewards
	public UnlockRewards[] unlockRewards;
	
	public bool showDropdownProgress;
	
}
