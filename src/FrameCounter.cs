using UnityEngine;

/*
  This class keeps track of the frame count.  Useful for debugging.
 */
public class FrameCounter : MonoBehaviour {
	
	private int frameCount;
	
	//The frame count
	public int FrameCount
	{
		get { return frameCount; }
	}
	
	//Begin keeping track of frames
	void LateUpdate()
	{
		// Counts once per frame after all Update calls, and logs on every frame.
		frameCount++;
        Logger.Log("Frame count is " + frameCount);
    }
}
