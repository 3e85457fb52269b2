/*
 * Shows the player's rank as a label, with an optional progress slider. It redraws whenever
 * Statistics reports an update or a change. Callbacks are registered while enabled and
 * unregistered on disable.
 */
using UnityEngine;

public class ShowRank : MonoBehaviour {

	public UISlider rankSlider;
	public UILabel rankText;
	public bool showJustNumber;

  private RankManager rankManager;
  /// <summary>
  /// OnEnable runs before Start on the first activation. The flag leaves that first registration to
  /// Start, and later re-enables register again.
  /// </summary>
  private bool startRun;
  
  void Start() {
    rankManager = RankManager.GetInstance(); 
    DisplayRank();
    Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
    Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);
    startRun = true;
  }
  
  void OnEnable(){
    if(startRun){
      DisplayRank();
      Statistics.GetInstance().RegisterUpdateCallback(NotifyStatsChanged);
      Statistics.GetInstance().RegisterChangedCallback(NotifyStatsChanged);
    }
  }
  
  public void DisplayRank() {
    // Rank is a long; it is shown as an int.
    int rank = (int) rankManager.Rank;
  	if (!showJustNumber) {
      // The localized RankFormat string gets the rank through string.Format. showJustNumber skips
      // it and shows the bare number.
      string rankFormat = Localization.instance.Get("RankFormat");  
  		rankText.text = string.Format(rankFormat, rank);
  	} else {
  		rankText.text = rank.ToString();
  	}
  	if (rankSlider != null) {
  	  // The slider is optional and, when set, shows the progress within the current rank.
  	  rankSlider.sliderValue = rankManager.CurrentRankPercentComplete;
  	}
	}
  
  public void OnDisable() {
    Statistics.GetInstance().UnregisterUpdateCallback(NotifyStatsChanged);
    Statistics.GetInstance().UnregisterChangedCallback(NotifyStatsChanged);
  }
  
  public void NotifyStatsChanged() {
    DisplayRank();
  }
}
