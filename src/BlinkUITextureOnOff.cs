/*
 * Hides and shows a texture in turn, once every blinkDelay seconds, starting with it hidden; after
 * TurnOff the texture is forced off on every frame.
 */
using UnityEngine;

public class BlinkUITextureOnOff : MonoBehaviour 
{
	public UITexture texture;
	public float blinkDelay;
	
	bool toggleOn;
	float timer;
	bool disable;

	// Use this for initialization
	void Start () 
	{
		toggleOn = true;
	}
	
	public void TurnOff()
	{
		disable = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(timer < Time.time && !disable)
		{
			// Each toggle pushes the next one blinkDelay seconds ahead.
			timer = Time.time + blinkDelay;
			
			if(toggleOn)
			{
				texture.enabled = false;
				toggleOn = false;
			}
			else if(!toggleOn)
			{
				texture.enabled = true;
				toggleOn = true;
			}
		}
		else if(disable)
		{
			texture.enabled = false;
		}
	}
}
