using UnityEngine;
using System.Collections;

/// <summary>
/// A drop-down notice: Show slides it into view, holds it for showTime and slides it back out, on
/// real time so it also runs while the game is paused. Only one notice shows at a time.
/// </summary>
public class Notification : MonoBehaviour
{
	// Plays forward to drop into view and back to leave.
	public TweenPosition dropDown;
	public float showTime = 3.0f;
	
	private bool showing;
	
	public bool CanShow
	{
		get { return !showing; }
	}
	
	public void Show()
	{
		showing = true;
		StartCoroutine(DropDown());
	}
	
	private IEnumerator DropDown()
	{
		dropDown.Play(true);
		float end = Time.realtimeSinceStartup + dropDown.duration + showTime;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		
		dropDown.Play(false);
		end = Time.realtimeSinceStartup + dropDown.duration;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		
		showing = false;
	}
}
