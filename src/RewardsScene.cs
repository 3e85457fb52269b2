using UnityEngine;

/// <summary>
/// The rewards scene behind the curtains: each time it is shown it picks one of the daily rewards
/// at random, sets up the present with it and pays it. The set of missions it rewards is replaced
/// as it pays, so leaving before Collect (closing the app) leaves no set to pay again.
/// </summary>
public class RewardsScene : MonoBehaviour
{
	[System.Serializable]
	public class RewardBlob
	{
		public Renderer blobRenderer;
		public Renderer bevelRenderer;
		public Renderer eyeLeftRenderer;
		public Renderer eyeRightRenderer;
		public Renderer ribbonRenderer;
	}

	[System.Serializable]
	public class BlobMaterial
	{
		public Material blobMaterial;
		public Material bevelMaterial;
		public Material eyeMaterial;
	}

	public GetDailyRewardParams dailyReward;
	public UnlockRewards[] dailyRewards;

	void OnEnable()
	{
		dailyReward.SetUp( dailyRewards[ Random.Range( 0, dailyRewards.Length ) ] );
		MissionManager.GetInstance().CreateNewMissions();
	}
}
