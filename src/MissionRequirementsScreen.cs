using UnityEngine;
using System.Collections;

/// <summary>
/// The missions screen: one row per active mission with its text, progress and completed mark,
/// and a skip button while it is open. The rewards button shows once every mission is complete.
/// When a game just completed missions, the top buttons wait for a tap (ShowTopButtons) so the
/// player sees the news first; the just-completed marks are cleared once shown.
/// </summary>
public class MissionRequirementsScreen : MonoBehaviour
{
	[System.Serializable]
	public class MissionRow
	{
		public GameObject row;
		public UILabel instructions;
		public UISlider progress;
		public GameObject completedMark;
		public GameObject justCompletedMark;
		public GameObject skipButton;
	}

	public MissionRow[] rows;
	public GameObject topButtons;
	public GameObject tapToContinue;
	public GameObject rewardsButton;

	void OnEnable()
	{
		StartCoroutine( ShowWhenLoaded() );
	}

	private IEnumerator ShowWhenLoaded()
	{
		while( !MissionManager.GetInstance().MissionsLoaded )
		{
			yield return null;
		}
		bool news = MissionManager.GetInstance().GetNewMissionsCompleted();
		Utils.SetActiveRecursively( topButtons, !news );
		Utils.SetActiveRecursively( tapToContinue, news );
		UpdateMissionsNow();
	}

	public void ShowTopButtons()
	{
		Utils.SetActiveRecursively( topButtons, true );
		Utils.SetActiveRecursively( tapToContinue, false );
	}

	public void UpdateMissionsNow()
	{
		MissionManager missionManager = MissionManager.GetInstance();
		for( int i = 0; i < rows.Length; i++ )
		{
			string instructions;
			float percentage;
			bool completed;
			bool valid = missionManager.GetMissionInstructions( i, out instructions, out percentage, out completed );
			Utils.SetActiveRecursively( rows[i].row, valid );
			if( valid )
			{
				rows[i].instructions.text = instructions;
				rows[i].progress.sliderValue = percentage;
				Utils.SetActiveRecursively( rows[i].completedMark, completed );
				Utils.SetActiveRecursively( rows[i].justCompletedMark, missionManager.GetMissionJustCompleted( i ) );
				Utils.SetActiveRecursively( rows[i].skipButton, !completed );
				missionManager.ClearMissionJustCompleted( i );
			}
		}
		Utils.SetActiveRecursively( rewardsButton, missionManager.GetMissionsComplete() );
	}
}
