using UnityEngine;
using System.Collections;

public class RandomAnimationStart : MonoBehaviour {
	//Randomly sets the start time of all animations on a game object
	IEnumerator Start()
	{
		// Wait 1 frame, so the animations have started
		yield return null;
		
		Animation[] animators = gameObject.GetComponentsInChildren<Animation>();
		
		for( int x = 0; x < animators.Length; x++ )
		{
			if( animators[x].isPlaying )
			{
				// Jumps only the default clip to a random point, so identical objects fall out of
				// sync.
				animators[x][animators[x].clip.name].normalizedTime = Random.value;
			}
		}
		
		// Removes just this component once the start times are set.
		Destroy(this);
	}
}
