/*
 * Hides and shows a sprite in turn, once every blinkDelay seconds, starting with it hidden; after
 * TurnOff the sprite is forced off on every frame.
 */
using UnityEngine;

public class BlinkSpriteOnOff : MonoBehaviour 
{
	public UISprite sprite;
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
				sprite.enabled = false;
				toggleOn = false;
			}
			else if(!toggleOn)
			{
				sprite.enabled = true;
				toggleOn = true;
			}
		}
		else if(disable)
		{
			sprite.enabled = false;
		}
	}
}
