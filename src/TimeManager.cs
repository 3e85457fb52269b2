using UnityEngine;

/// <summary>
/// Pauses and resumes the game clock through Time.timeScale.
/// </summary>
public class TimeManager : MonoBehaviour
{
	private static TimeManager instance = null;

	public static TimeManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		instance = this;
	}

	public void StopTime()
	{
		Time.timeScale = 0;
	}

	public void ResumeTime()
	{
		Time.timeScale = 1;
	}
}
