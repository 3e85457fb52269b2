/*
 * Restarts the assigned tween every replayTime seconds of real time, so Time.timeScale has no
 * effect.
 */
using UnityEngine;

public class ReplayTweenAfterTime : MonoBehaviour
{
	public float replayTime;
	float timer;
	public UITweener tween;
	
	void Start()
    {
		timer = replayTime + Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		if (timer < Time.realtimeSinceStartup)
		{
			tween.Reset();
			tween.Play (true);
			timer = replayTime + Time.realtimeSinceStartup;
		}	
	}
}
