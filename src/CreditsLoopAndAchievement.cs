using UnityEngine;

/** Plays the credits tween and records when the credits have been watched. */
public class CreditsLoopAndAchievement : MonoBehaviour
{
    public UITweener tween;
    
    /// <summary>
    /// Replaying the credits is what records the watched stat; OnEnable plays without recording.
    /// </summary>
    public void RestartCredits()
    {
        tween.Reset();
        tween.Play(true);
        Statistics.GetInstance().Record(StatNames.CreditsWatched, 1);
    }

    void OnEnable()
    {
        tween.Reset();
        tween.Play(true);
    }
}
