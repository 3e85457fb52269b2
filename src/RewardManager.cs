/*
 * Defines serializable reward descriptions edited in the Inspector and a singleton RewardManager
 * that holds arrays of them. The manager has no logic beyond registering itself in Awake and
 * exposing that instance, which is null until Awake runs.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomUnlockRewards
{
	public TransactionalNames transactionalStat;
	public GameObject rewardObject;
	
	/// <summary>
	/// The prerequisite field only matters when requirePrerequisite is set.
	/// </summary>
	public bool requirePrerequisite;
	public TransactionalNames prerequisite;
	public string rewardName;
	
	public int lowAmount;
	public int highAmount;
	
	public bool applyRewardToXP;
	public bool isCoinReward;
}

[Serializable]
public class MalwearRewards
{
	public TransactionalNames transactionalStat;
	public string rewardName;
	public string spriteName;
	public MalWearManager.MalWearNames malWear;
}



public class RewardManager : MonoBehaviour
{
    public RandomUnlockRewards[] unlockRewards;
	public MalwearRewards[] malwearRewards;
 
    private static RewardManager instance = null;
      
    void Awake()
    {
        Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
        instance = this;
    }
 
    public static RewardManager GetInstance()
    {
        return instance;
    }	
}
