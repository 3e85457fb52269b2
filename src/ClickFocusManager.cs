using UnityEngine;

public class ClickFocusManager : MonoBehaviour
{
	/// <summary>
	/// The time, in seconds, a click on a different collider must wait after the last accepted
	/// click.
	/// </summary>
	private static readonly float MINIMUM_CLICK_DELAY = 0.2f;

	Collider lastClickCollider;
	float lastClickTime;
	
	static ClickFocusManager instance;

	public static ClickFocusManager GetInstance()
	{
		return instance;
	}

	private void Awake()
	{
		instance = this;

		// -1 marks that no click has been accepted yet.
		lastClickTime = -1;
	}

	/// <summary>
	/// Propose a click for a particular collider.
	/// </summary>
	/// <returns><c>true</c> if the click succeeds and <c>false</c> if the click is discarded.</returns>
	/// <param name="collider">A valid collider, assuming that you want to click on it.</param>
	public bool ProposeClick(Collider collider)
	{
		bool acceptClick = false;
		
		Logger.Assert(collider != null, "NULL Collider passed to Click Focus Manager!");
		// Real time is used, so the delay is not changed by Time.timeScale or pauses.
		float time = Time.realtimeSinceStartup;
		
		// Always allow a click if it's the first click or enough time has passed.
		// Allow a new click if it uses the same collider.  This allows for taps and double-taps.
		if (lastClickTime == -1 || lastClickTime + MINIMUM_CLICK_DELAY <= time || 
		(collider == lastClickCollider && collider != null))
		{
			acceptClick = true;
			lastClickTime = time;
			lastClickCollider = collider;
		}
		
		return acceptClick;
	}

	/// <summary>
	/// Clears the previously stored click time and collider.
	/// </summary>
	public void ClearClickFocus()
	{
		// Only the time is reset; because of -1, the next click is taken whatever its collider.
		lastClickTime = -1;
	}
}
