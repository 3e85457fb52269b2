/*
 * Plays the curtain open and close clips with their sound effects, queuing the idle loop after
 * opening; Animating reports only the open or close clip, not idle.
 */
using UnityEngine;

public class CurtainsController : MonoBehaviour
{
	public Animation curtainAnimator;
	public AudioClip curtainsUpSFX;
	public AudioClip curtainsDownSFX;
	
	public void Open()
	{
		curtainAnimator.Play("CurtainOpen");
		AudioDirector.GetDirector().PlayOneShot(curtainsUpSFX, true);
		// Queued, so idle starts only when CurtainOpen finishes.
		curtainAnimator.PlayQueued("CurtainIdle");
	}
	
	public void Close()
	{
		curtainAnimator.Play("CurtainClose");
		AudioDirector.GetDirector().PlayOneShot(curtainsDownSFX, true);	
	}
	
	public bool Animating()
	{
		return (curtainAnimator.IsPlaying("CurtainOpen") || curtainAnimator.IsPlaying("CurtainClose"));
	}
	
}
