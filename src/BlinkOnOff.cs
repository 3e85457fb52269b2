using UnityEngine;

public class BlinkOnOff : MonoBehaviour 
{
	public Renderer objectRenderer;
	public float blinkDelay;
	
	bool toggleOn;
	float timer;

	// Use this for initialization
	void Start () 
	{
		toggleOn = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The timer starts at zero, so the renderer hides on the first frame and then toggles
		// every blinkDelay seconds; it cannot be stopped.
		if(timer < Time.time)
		{
			timer = Time.time + blinkDelay;
			
			if(toggleOn)
			{
				objectRenderer.enabled = false;
				toggleOn = false;
			}
			else if(!toggleOn)
			{
				objectRenderer.enabled = true;
				toggleOn = true;
			}
		}
	}
}
