using UnityEngine;

/// <summary>
/// One achievement in the list: its heading, requirement and progress, its worth, and a mark once
/// it is unlocked. The texts are refreshed each time it is shown.
/// </summary>
public class AchievementSelectItem : MonoBehaviour
{
	public BooleanStore.BooleanName achievement;
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel worthLabel;
	public GameObject completedMark;

	private bool started;

	void Start()
	{
		started = true;
		Refresh();
	}

	void OnEnable()
	{
		if( started )
		{
			Refresh();
		}
	}

	public int GetWorth()
	{
		return UnlockManager.GetInstance().GetAchievementWorth( achievement );
	}

	public bool GetCompletion()
	{
		return BooleanStore.GetInstance().Get( achievement );
	}

	private void Refresh()
	{
		UnlockManager unlockManager = UnlockManager.GetInstance();
		string instructions;
		float percentage;
		bool completed;
		unlockManager.GetInstructionsForUnlock( achievement, 0, out instructions, out percentage, out completed );
		titleLabel.text = unlockManager.GetStatHeading( achievement );
		descriptionLabel.text = instructions;
		worthLabel.text = GetWorth().ToString();
		Utils.SetActiveRecursively( completedMark, GetCompletion() );
	}
}
