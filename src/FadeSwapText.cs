using UnityEngine;

/// <summary>
/// Cycles the label between the two texts by fading out, swapping text and fading in, with hold
/// times in real time between steps.
/// </summary>
public class FadeSwapText : IgnoreTimeScale 
{
	public string initialText;
	public string alternativeText;
	
	public UILabel label;
	public GameObject alernativeObjectsRoot;
	
	public float holdTimeAtInitial;
	public float holdTimeAtAlternate;	
	public float holdTimeWhenFadedOut;
	
	//internal tracking members
	private bool running;
	
	private TweenColor mainTweenColor;
	private TweenColor[] altTweenColors;

	private bool fadingOut;
	private bool initialTextShowing;
	
	private float timer;
	
	public void Run()
	{
		// Calling again while running does not restart the cycle.
		if (!running)
		{
			//trigger the fade out in the update
			if (mainTweenColor)
			{
				mainTweenColor.enabled = true;
				// Play(true) runs the tween forward, which is the fade-out here; Play(false) below
				// runs it back in.
				mainTweenColor.Play(true);
				mainTweenColor.Reset();
			}
			if (alernativeObjectsRoot)
			{
				Utils.SetActiveRecursively(alernativeObjectsRoot, false);
			}
			
			fadingOut = true;
			initialTextShowing = true;
			label.text = initialText;
		}
		running = true;
	}
	
	public void Halt()
	{
		if (running)
		{
			StopTweens();
		}
	}
	
	private void StopTweens()
	{
		//turn off the main tween
		if (mainTweenColor)
		{
			mainTweenColor.Play(true);
			mainTweenColor.Reset();
			mainTweenColor.enabled = false;
		}
		
		if (altTweenColors != null)
		{
			for (int x = 0; x < altTweenColors.Length; x++)
			{
				altTweenColors[x].Play(false);
				altTweenColors[x].Reset();
				altTweenColors[x].enabled = false;
			}
		}
		
		if (alernativeObjectsRoot)
		{
			Utils.SetActiveRecursively(alernativeObjectsRoot, false);
		}
		
		initialTextShowing = true;
		label.text = initialText;
		
		running = false;
	}
	
	private void Awake()
	{
		mainTweenColor = label.gameObject.GetComponent<TweenColor>();
		
		//disables all of the "swap out" UI elements
		if (alernativeObjectsRoot)
		{
			// The alternative objects are activated first so their tweens are found, then
			// StopTweens hides them again.
			Utils.SetActiveRecursively(alernativeObjectsRoot, true);
			altTweenColors = alernativeObjectsRoot.GetComponentsInChildren<TweenColor>();	
		}
		
		StopTweens();
	}
	
	private void Update()
	{
		if (running)
		{
			//if our tween is finished 
			if (mainTweenColor.enabled == false)
			{
				//do the timing
				timer -= UpdateRealTimeDelta();
				if (timer < 0)
				{
					//did we already fade out?
					if (fadingOut)
					{
						//swap the text
						if (initialTextShowing)
						{
							label.text = alternativeText;
							if (alernativeObjectsRoot)
							{
								Utils.SetActiveRecursively(alernativeObjectsRoot, true);
							}
							if (altTweenColors != null)
							{
								for (int x = 0; x < altTweenColors.Length; x++)
								{
									altTweenColors[x].enabled = true;
									altTweenColors[x].Play(false);
									altTweenColors[x].Reset();
								}
							}
						}
						else
						{
							label.text = initialText;
							if (alernativeObjectsRoot)
							{
								Utils.SetActiveRecursively(alernativeObjectsRoot, false);
							}
						}
						// This flip decides which hold time applies next.
						initialTextShowing = !initialTextShowing;
						mainTweenColor.enabled = true;
						mainTweenColor.Play(false);
						mainTweenColor.Reset();
						
						fadingOut = false;
					
						if (initialTextShowing)
						{
							timer = holdTimeAtInitial;
						}
						else
						{
							timer = holdTimeAtAlternate;
						}
					}
					else
					{
						mainTweenColor.enabled = true;
						mainTweenColor.Play(true);
						mainTweenColor.Reset();
						
						fadingOut = true;
						
						//if we start off on the alternate, fade out
						//NOTE: the only time we wouldn't want to fade out is if there is no alternate set
						//but when the texts are the same size I don't like seeing it fade out at all
						if (alernativeObjectsRoot && !initialTextShowing && altTweenColors != null)
						{
							for (int x = 0; x < altTweenColors.Length; x++)
							{
								altTweenColors[x].enabled = true;
								altTweenColors[x].Play(true);
								altTweenColors[x].Reset();
							}
						}
						timer = holdTimeWhenFadedOut;
					}
				}
			}
		}
		else if (alernativeObjectsRoot && alernativeObjectsRoot.activeInHierarchy)
		{
			Utils.SetActiveRecursively(alernativeObjectsRoot, false);
		}
	}
}
