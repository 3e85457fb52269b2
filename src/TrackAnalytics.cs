/*
 * Logs an analytics event whenever the object is enabled; for timed events it instead starts a
 * timer on enable and stops it on disable, spanning the object's active period.
 */
using UnityEngine;

public class TrackAnalytics : MonoBehaviour
{

    public Analytics.Event eventName;
    public bool timed;

    void OnEnable()
    {
        if (timed)
        {
            Analytics.StartTimedEvent(eventName);
        }
        else
        {
            Analytics.LogEvent(eventName);
        }
    }

    void OnDisable()
    {
        if (timed)
        {
            Analytics.StopTimedEvent(eventName);
        }
    }
}
