using UnityEngine;

/// <summary>
/// Switches Mal's body between the calm and the worried idle clip; MalFacialAnimation sets the
/// state every frame, so a clip is only started when the state changes.
/// </summary>
public class MalAnimation : MonoBehaviour
{
	public Animation bodyAnimation;
	public string idleClip = "idle";
	public string worriedClip = "worried_idle";

	private bool worried;

	public void SetWorried( bool isWorried )
	{
		if( isWorried != worried )
		{
			worried = isWorried;
			bodyAnimation.Play( worried ? worriedClip : idleClip );
		}
	}
}
