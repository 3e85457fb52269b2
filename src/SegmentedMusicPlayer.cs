/*
 * Plays one randomly chosen music track per game, with a normal and an urgent version. It switches
 * between them on request and plays a transition sound. Puzzle new-game and game-over callbacks
 * set and clear the current track. SetUrgency has no effect when no game is running.
 */
using UnityEngine;
public class SegmentedMusicPlayer : MonoBehaviour {
  public enum Urgency {Normal, Urgent};
  public SegmentedTrack[] tracks;
  public AudioClip transitionToUrgentSound;
  public AudioClip transitionToNormalSound;
  
  private SegmentedTrack currentTrack;
  private Urgency currentUrgency;
  private static SegmentedMusicPlayer instance;
  
  public static SegmentedMusicPlayer GetInstance(){
    return instance;
  }
  
  public void SetUrgency(Urgency urgency){
    // With no current track, or with an urgency equal to the current one, the call is ignored.
    if(currentTrack != null && urgency != currentUrgency){
      AudioClip transitionSound = transitionToUrgentSound;
      if(urgency == Urgency.Normal){
        transitionSound = transitionToNormalSound;
      }
      // The transition sound is skipped when music is off, but the track still switches.
      if(MusicDirector.GetInstance().MusicEnabled){
        AudioDirector.GetDirector().PlayOneShotForce(transitionSound, 1.0f);
      }
      // The old clip is stopped first and the new one starts with PlaySyncImmediate, so the switch
      // is immediate.
      MusicDirector.GetInstance().StopImmediate();
      switch(urgency){
      case Urgency.Normal:
        MusicDirector.GetInstance().PlaySyncImmediate(currentTrack.normal);
        break;
      case Urgency.Urgent:
        MusicDirector.GetInstance().PlaySyncImmediate(currentTrack.urgent);
        break;
      }
      currentUrgency = urgency;
    }
  }
  
  [System.Serializable]
  public class SegmentedTrack
  {
    public AudioClip normal;
    public AudioClip urgent;
  }
  void Awake () {
    // The singleton is set in Awake, so GetInstance returns null for callers that run before it.
    Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
    instance = this;
  }
  void Start () {
    // With an empty tracks array no callbacks are registered, so currentTrack stays null and
    // SetUrgency never acts.
    if(tracks.Length > 0){
      Puzzle.GetPuzzle().RegisterNewGameCallback(new Puzzle.NewGameCallback(NewGame));
      Puzzle.GetPuzzle().RegisterGameOverCallback(new Puzzle.GameOverCallback(GameOver));
    }
    currentUrgency = Urgency.Normal;
  }
  void NewGame(Puzzle puzzle){
    // The int Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
    // picked.
    currentTrack = tracks[Random.Range(0, tracks.Length)];
    currentUrgency = Urgency.Normal;
    MusicDirector.GetInstance().Play(currentTrack.normal);
    Logger.Log("New game! Playing " + currentTrack.normal.name);
  }
  void GameOver(Puzzle puzzle){
    MusicDirector.GetInstance().Stop();
    currentTrack = null;
  }
}
